/*
 * A scout button that keeps the draw settings given to SetScoutData and, when pressed, passes them
 * all unchanged to the supplied callback. Until SetScoutData runs, the fields hold their defaults
 * of 10 and this class registers no press action.
 */
using UnityEngine;
using System.Collections;


namespace Scout
{

	public class ButtonScout : ButtonAction
	{
		public delegate void btnCallBack (System.Collections.IDictionary a, int tryNum, int ScoutNum, int needItemId, int needNum, bool isFree, bool isFirst );

		System.Collections.IDictionary _data;
		int _scoutNum = 10;
		int _tryNum = 10;
		int _needItemId = 10;
		int _needNum = 10;
		bool _isFree;
		bool _isFirst;
		btnCallBack _func;

		[SerializeField]
		TextUnit	_costText;

		public void SetScoutData (System.Collections.IDictionary data, int tryNum, int scoutNum, int itemId, int needNum, bool isFree, bool isFirst, btnCallBack func) {
			_data = data;
			_func = func;
			_isFree = isFree;
			_scoutNum = scoutNum;			//抽選数
			_tryNum = tryNum;			//ガシャボタン押した回数
			_needItemId = itemId;
			_needNum = needNum;
			_isFirst = isFirst;

			SetActionFunction (onPress);
		}

		void onPress () {
			//抽選数　回数　必要アイテム　必要数　フリー　１０連チケット？
			_func(_data, _tryNum, _scoutNum, _needItemId, _needNum, _isFree, _isFirst);
		}
	}

}
