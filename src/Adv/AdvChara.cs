using UnityEngine;
using POS = Adv.StdAdv.POS;

namespace Adv
{
	/// <summary>
	/// One of the story player's three character slots: a layered portrait (CharaBase) or, for rows
	/// whose face is -1, a scenario item. Id -1 means the slot is free.
	/// </summary>
	public class AdvChara : MonoBehaviour
	{
		public enum TYPE
		{
			NONE,
			CHARA,
			ITEM,
		}

		[SerializeField] private CharaBase _chara;

		private TYPE _type = TYPE.NONE;
		private int _id = -1;
		private POS _pos = POS.NONE;

		public void Init(TYPE a_type, int a_chara, int a_param)
		{
			_type = a_type;
			if(a_type == TYPE.CHARA)
			{
				_id = StdChara.CharaFormat(a_chara)["chara_id"];
				_chara.Init(a_chara, (StdChara.FACE)a_param);
			}
			else
			{
				_id = a_chara;
				_chara.Init(-1);
			}
		}

		public int GetId(){ return _id; }
		public TYPE GetCharaType(){ return _type; }
		public POS GetPos(){ return _pos; }

		public StdChara.FACE GetFace()
		{
			return _type == TYPE.CHARA ? (StdChara.FACE)_chara.GetFace() : StdChara.FACE.NONE;
		}

		public void SetMouthAnim(bool a_anim){ _chara.SetMouthAnim(a_anim); }

		/// <summary>
		/// Places the slot at a_pos at once; a_update places it even when it is already there.
		/// </summary>
		public void SetPos(POS a_pos, bool a_update = false)
		{
			if(_pos == a_pos && !a_update) return;

			_chara._trans.MoveStop(_chara._trans.gameObject, false);
			_chara._trans.SetPosX(StdAdv.GetPosition(a_pos, _chara.GetBase()));
			_pos = a_pos;
		}

		/// <summary>
		/// From NONE starts where the slot stands.
		/// </summary>
		public void Move(POS a_from, POS a_to, float a_sec, System.Action a_comp = null)
		{
			Vector2 from = _chara._trans._pos;
			if(a_from != POS.NONE)
			{
				from.x = StdAdv.GetPosition(a_from, _chara.GetBase());
			}
			Vector2 to = new Vector2(StdAdv.GetPosition(a_to, _chara.GetBase()), from.y);
			_pos = a_to;
			Move(from, to, a_sec, a_comp);
		}

		/// <summary>
		/// The tween runs on the object that carries the TransUnit2D, which receives its callbacks.
		/// </summary>
		public void Move(Vector2 a_from, Vector2 a_to, float a_sec, System.Action a_comp = null)
		{
			_chara._trans.SetMoveOnCompleteFunction(() => { if(a_comp != null) a_comp(); });
			if(a_sec <= 0.0f)
			{
				_chara._trans.MoveStop(_chara._trans.gameObject, false);
				_chara._trans.SetPos(a_to);
				return;
			}
			_chara._trans.Move(_chara._trans.gameObject, a_from, a_to, a_sec, iTween.EaseType.linear);
		}

		public void MoveComp(){ _chara._trans.MoveStop(_chara._trans.gameObject, true); }

		public void Jump(System.Action a_comp)
		{
			_chara._trans.SetMoveOffsetOnCompleteFunction(() => { a_comp(); });
			_chara.Jump();
		}

		public void JumpComp(){ _chara.JumpComp(); }

		public void Shake(float a_pow){ _chara.Shake(a_pow); }

		public void ShakeComp(){ _chara.ShakeComp(); }

		/// <summary>
		/// Hides the portrait and frees the slot.
		/// </summary>
		public void Delete()
		{
			_chara.Init(-1);
			_type = TYPE.NONE;
			_id = -1;
			_pos = POS.NONE;
		}
	}
}
