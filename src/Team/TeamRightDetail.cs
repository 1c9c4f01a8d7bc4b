/*
 * Switches the Under area between its navigation view and a member detail view, keeping only one
 * of the two active at a time.
 */
using UnityEngine;
using GameLib;

namespace Team
{
	// ----------------------------------------------------------------------------
	// 3方向の詳細を内包したクラス
	// ----------------------------------------------------------------------------
	public class TeamRightDetail : MonoBehaviour
	{
		/// <summary>
		/// Active in the navigation state, hidden while a member detail is shown.
		/// </summary>
		[SerializeField]
		GameObject		_under_navi;								// @param	GameObject	Underの所属選手以下のナビゲーション
		/// <summary>
		/// Must carry a TeamCharaDetail component, which ShowRightUnderCharaDetail fills.
		/// </summary>
		[SerializeField]
		GameObject		_under_chara;								// @param	GameObject	Underの所属選手詳細

		/// --------------------------------------------------------------------
		/// 初期化
		/// --------------------------------------------------------------------
		public void		Init()
		{
			// Init and ShowRightUnderNavi leave the same state: navigation shown, detail hidden.
			_under_navi.SetActive( true );
			_under_chara.SetActive( false );
		}
			
		/// --------------------------------------------------------------------
		/// Under指定時のキャラ詳細表示
		/// @param	StdChara.CharaDataEx	キャラデータ
		/// --------------------------------------------------------------------
		public void		ShowRightUnderCharaDetail( StdChara.CharaDataEx chara_data )
		{
			_under_chara.SetActive( true );
			_under_navi.SetActive( false );

			// The detail object is shown before its component receives the member data.
			TeamCharaDetail	detail	= _under_chara.GetComponent< TeamCharaDetail >();
			detail.SetCharaDetail( chara_data, -1, true, false );
		}

		/// --------------------------------------------------------------------
		/// Under指定時のナビ表示
		/// --------------------------------------------------------------------
		public void		ShowRightUnderNavi()
		{
			_under_navi.SetActive( true );
			_under_chara.SetActive( false );
		}
	
		/// --------------------------------------------------------------------
		/// 初回のみ
		/// --------------------------------------------------------------------
		void Start ()
		{
		}
		
		/// --------------------------------------------------------------------
		/// 毎フレーム更新
		/// --------------------------------------------------------------------
		void Update ()
		{
		}
	}
}
