/*
 * Tracks a ball position that follows a holding character when one is set and otherwise keeps its
 * own stored position. SetParent and Update both copy GetPos into _pos, so _pos stays in step with
 * the holder each frame; clearing the parent leaves the ball at its last copied spot.
 */
using UnityEngine;

namespace LeagueGame2
{
	//----------------------------------
	// ボールクラス.
	//----------------------------------
	public class Ball
	{
		public Chara _parent = null;			// 親.
		protected LeagueGame2 _league = null;	// システム.

		public Vector3 _pos;				// 座標.

		//--------------------
		// [初期化]
		//--------------------
		public Ball(){}
	
		//--------------------
		// [起動]
		//--------------------
		public virtual void Startup(LeagueGame2 league)
		{
			_league		= league;
		}

		//--------------------
		// [座標を取得]
		//--------------------
		public Vector3 GetPos()
		{
			// 親がいたら.
			if (_parent != null)
			{
				// 親から取得.
				Vector3 pos;
				pos.x = _parent._pos.x;
				pos.y = _parent._pos.y;
				// Depth is forced to zero while held, so only the holder's x and y carry over.
				pos.z = 0.0f;
				return pos;
			}

			// ボールの座標.
			return _pos;
		}

		//--------------------
		// [親がいるか]
		//--------------------
		public bool IsParent()
		{
			if (_parent != null) return true;
			return false;
		}

		//--------------------
		// [親をセット]
		//--------------------
		public void SetParent(Chara chara)
		{
			_parent = chara;

			// ボールの座標をセット.
			_pos = GetPos();
		}

		//--------------------
		// [マップ座標X取得]
		//--------------------
		public float GetMapX()
		{
			// Uses the stored _pos, which lags the holder until SetParent or Update refreshes it.
			return LeagueGame2.GetMapX(_pos.x);
		}

		//--------------------
		// [マップ座標Y取得]
		//--------------------
		public float GetMapY()
		{
			return LeagueGame2.GetMapY(_pos.y);
		}
		
		//--------------------
		// [毎フレーム更新]
		//--------------------
		public void Update()
		{
			// ボールの座標.
			_pos = GetPos();
		}
	}
}
