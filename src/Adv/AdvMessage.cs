/*
 * Shows a dialogue balloon with a speaker name and message text, activates one balloon object from
 * a grid chosen by frame row and balloon type, and wires close/open buttons. Next stores the text
 * and balloon type and hands the text to Message with MessageEnd as the completion callback.
 * MessageStart then applies the balloon and name, and when the text is not meant to animate it
 * completes it at once and advances the AdvManager. MessageEnd shows the wait icon unless the
 * manager's finish_flg is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Adv
{
	public class AdvMessage : ButtonAction
	{
		#region -- ﾒﾝﾊﾞ --
		[SerializeField]
		TextUnit _text_name = null;
		[SerializeField]
		GameObject[] _obj_balloon = null;
		[SerializeField]
		Message _message = null;
		[SerializeField]
		private GameObject _obj_wait = null;
		[SerializeField]
		private ButtonAction _btn_close_player = null;
		[SerializeField]
		private ButtonAction _btn_close_owner = null;
		[SerializeField]
		private ButtonAction _btn_open = null;

		StdAdv.BALLOON_TYPE _balloon_type = StdAdv.BALLOON_TYPE.NORMAL;

		// ﾒｯｾｰｼﾞを更新するか
		bool _message_update = false;
		string _name;		// ﾒｯｾｰｼﾞ名
		string _message_text;// ﾒｯｾｰｼﾞ
		
		/// <summary>
		/// Frame row of the balloon grid, kept between calls; SetBalloon overwrites it only when
		/// given a value or when the manager reports something other than -1.
		/// </summary>
		int _fuchi = 0;

		/// <summary>
		/// Stays null until SetReplaceWordMap is called and is passed to Message as is.
		/// </summary>
		Dictionary<string, string> _replace_word_map = null;
		#endregion

		public override void Action()
		{
			// Tapping the balloon runs the button's own action first, then lets the AdvManager
			// handle the advance.
			base.Action();
			(CommonManager.Instance as AdvManager).Action();
		}
		/// <summary>会話をさせる</summary>
		public void Next(AdvChara a_chara, string a_message, string a_name = null, StdAdv.BALLOON_TYPE a_balloon = StdAdv.BALLOON_TYPE.AUTO)
		{
			// A null message leaves the current text alone, so only the balloon type and name
			// change.
			if(a_message != null)
			{
				// An empty message re-shows the previous text instantly and clears
				// _message_update, which makes MessageStart skip it.
				if (a_message == string.Empty && _message_text != null)
				{
					_message_update = false;
					SetMessageText(_message_text, true, MessageEnd);
				}
				else
				{
					_message_update = true;
					SetMessageText(
						a_text: a_message,
						a_moment: false,
						a_func:MessageEnd
						);
				}
			}

			// SAME keeps whatever balloon type was set before.
			if (a_balloon != StdAdv.BALLOON_TYPE.SAME)
				_balloon_type = a_balloon;

			_name = a_name == null ? string.Empty : a_name;
		}

		// 会話をｽｷｯﾌﾟさせる
		public void Comp()
		{
			// The instant SetMessageText call passes no callback, so MessageEnd is called directly
			// to show the wait icon.
			SetMessageText(_message_text, true);
			MessageEnd();
		}
		public bool IsMessageWait()
		{
			return _message.IsMessageWait();
		}

		// 置き換える文字列のﾏｯﾌﾟをｾｯﾄする
		public void SetReplaceWordMap(Dictionary<string, string> replace_word_map)
		{
			_replace_word_map = replace_word_map;
		}
		// ﾒｯｾｰｼﾞをｾｯﾄ
		public void SetMessageText(string a_text, bool a_moment = true, Message.DelegateFunc a_func = null)
		{
			string path = string.Empty;
			int size = 0;

			// Text without a full-width ＠ is passed with size 24, other text with size 0; null is
			// stored as an empty string.
			if (a_text != null && a_text.IndexOf("＠") == -1)
			{
				size = 24;
				path = a_text;
			}
			else
				path = a_text == null ? string.Empty : a_text;

			_message_text = path;

			if(a_func != null)
				_message.SetMessage(_message_text, _replace_word_map, a_moment, a_func, size);
			else
				_message.SetMessage(_message_text, _replace_word_map, a_moment, size);
		}

		// ﾒｯｾｰｼﾞ開始
		public void MessageStart(AdvChara a_chara)
		{
			// A stored type whose underlying value is 0 is replaced by NONE.
			if(_balloon_type == 0)
				_balloon_type = SetBalloon(StdAdv.BALLOON_TYPE.NONE);
			else
			{
				// The character's face only matters for AUTO; any other type, or a missing
				// character, uses FACE.NONE.
				StdChara.FACE face = _balloon_type == StdAdv.BALLOON_TYPE.AUTO && a_chara != null ? a_chara.GetFace() : StdChara.FACE.NONE;

				// SetBalloon returns the resolved type, so AUTO is replaced by a concrete type
				// here.
				_balloon_type = SetBalloon(_balloon_type, face);
			}

			(CommonManager.Instance as AdvManager).SetCharaMouse(true, a_chara);
			SetWaitIcon(false);

			SetName(_name);

			// Unless the manager is in skip mode, non-updating or empty text is completed at once
			// and the manager moves to the next step.
			if (!_message_update || _message_text == string.Empty)
			{
				// ﾒｯｾｰｼﾞを動かさないなら初めからｽｷｯﾌﾟする
				if (!(CommonManager.Instance as AdvManager).GetSkip())
				{
					Comp();
					(CommonManager.Instance as AdvManager).Next();
				}
			}
		}

		// ﾒｯｾｰｼﾞ終了
		public void MessageEnd()
		{
			(CommonManager.Instance as AdvManager).SetCharaMouse(false, null);
			if(!(CommonManager.Instance as AdvManager).finish_flg)
				SetWaitIcon(true);
		}

		// 名前の表示状態をｾｯﾄ
		public void SetNameVisible(bool a_visible)
		{
			_text_name.gameObject.SetActive(a_visible);
		}

		/// <summary>名前をｾｯﾄ</summary>
		public void SetName(string a_text)
		{
			if(a_text == null) a_text = string.Empty;
            // Placeholders in the name are replaced with the owner and team names from UserData.
            a_text = a_text.Replace("#NAME#", UserData.GetOwnerName());
			a_text = a_text.Replace("#TEAM_NAME#", UserData.GetTeamName());

			_text_name.SetText(a_text, 0, false);
		}

		string ReplaceWordMap(string text)
		{
			// 置き換え文字列
			foreach(var replace_word in _replace_word_map)
			{
				text = text.Replace(replace_word.Key, replace_word.Value);
			}

			return text;
		}

		/// <summary>名前の文字列を返す</summary>
		public string GetName()
		{
			return _text_name._text;
		}

		/// <summary>吹き出しのﾀｲﾌﾟと吹き出し地くりの向きをｾｯﾄする</summary>
		public StdAdv.BALLOON_TYPE SetBalloon(StdAdv.BALLOON_TYPE a_type, StdChara.FACE a_face = StdChara.FACE.BASIC, int a_fuchi = -1)
		{
			// AUTO is resolved through the FACE_BALLOON table using the given face.
			if(a_type == StdAdv.BALLOON_TYPE.AUTO)
				a_type = StdAdv.FACE_BALLOON[a_face];

			_balloon_type = a_type;

			// -1 means "ask the manager"; if the manager also returns -1, the previous _fuchi
			// stays.
			if(a_fuchi == -1)
			{
				int fw = (CommonManager.Instance as AdvManager).GetFuchi();
				if(fw != -1)
					_fuchi = fw;
			}
			else
				_fuchi = a_fuchi;

			// ﾌｨｰﾙﾄﾞ情報吹き出しの場合はどちらかの閉じるのﾎﾞﾀﾝを表示
			if(_btn_close_player != null && _btn_close_owner != null)
			{
				// Close buttons are shown only when the balloon type is not NONE.
				if(_fuchi == 4)
				{
					// ﾌｨｰﾙﾄﾞ情報吹き出しならｵｰﾅｰ側のみ有効
					_btn_close_owner.gameObject.SetActive(_balloon_type != StdAdv.BALLOON_TYPE.NONE);
					_btn_close_player.gameObject.SetActive(false);
				}
				else
				{
					_btn_close_owner.gameObject.SetActive(false);
					_btn_close_player.gameObject.SetActive(_balloon_type != StdAdv.BALLOON_TYPE.NONE);
				}
			}

			// 対象の向きと形の吹き出し以外は非表示にする
			int balloon_index = _fuchi * 4 + ((int)_balloon_type - 2);
			for(int i = 0; i < _obj_balloon.Length; i++)
				_obj_balloon[i].SetActive(i == balloon_index);

			// なしでなければﾒｯｾｰｼﾞ表示
			_message.gameObject.SetActive(_balloon_type != StdAdv.BALLOON_TYPE.NONE);

			return a_type;
		}

		/// <summary>吹き出しのﾀｲﾌﾟを返す</summary>
		public StdAdv.BALLOON_TYPE GetBalloon()
		{
			return _balloon_type;
		}

		public void SetWaitIcon(bool a_active)
		{
			_obj_wait.SetActive(a_active);
		}
		
		void Awake()
		{ 
			base.Awake();

			SetDecisionState(State.NONE);

			// Close/open wiring happens only when all three buttons are assigned; closing hides
			// this whole balloon and shows the open button, and opening reverses that.
			if (_btn_close_player != null && _btn_close_owner != null && _btn_open != null)
			{
				// 吹き出しが消える関数
				_btn_close_player.SetActionFunction(() =>
				{ 
					this.gameObject.SetActive(false);
					_btn_open.gameObject.SetActive(true);
				});
				_btn_close_owner.SetActionFunction(() =>
				{
					this.gameObject.SetActive(false);
					_btn_open.gameObject.SetActive(true);
				});
				_btn_open.gameObject.SetActive(false);

				// 吹き出しが開く関数
				_btn_open.SetActionFunction(() =>
				{
					this.gameObject.SetActive(true);
					_btn_open.gameObject.SetActive(false);
				});
			}
		}

		void Start () 
		{ 
			base.Start();
		}

		void Update () 
		{ 
			base.Update();
		}


		/// <summary>
		/// The extra callback is added to both close buttons, or to neither if either is missing.
		/// </summary>
		public void AddBallonCloseFunc(DelegateFunc func)
		{
			if(_btn_close_player == null || _btn_close_owner == null)
				return;

			_btn_close_player.AddActionFunction(func);
			_btn_close_owner.AddActionFunction(func);
		}

		public void AddBallonOpenFunc(DelegateFunc func)
		{
			if(_btn_open == null)
				return;

			_btn_open.AddActionFunction(func);
		}
	}
}
