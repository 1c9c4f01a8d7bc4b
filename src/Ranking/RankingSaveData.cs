/*
 * Singleton holding the ranking choices that other classes share: the month and world flags, the
 * character id and the month. Reset restores the defaults only while _reset_flg is true.
 */
using UnityEngine;
using GameLib;

namespace Ranking
{
	public class RankingSaveData : SingletonMonoBehaviour<RankingSaveData>
	{
		public bool _reset_flg = true;
		public bool _this_month_flg = true;
		public bool _world_flg = true;
		public int _chara_id = 0;
		public int _month = 0;
		
		// Use this for initialization
		void Start () 
		{
		}
		
		// Update is called once per frame
		void Update () 
		{
		}
		
		public void Reset()
		{
			if(!_reset_flg){
				return;
			}
			_this_month_flg	= true;
			_world_flg	= true;
			_chara_id	= 0;
			_month = 0;
		}
	}

}
