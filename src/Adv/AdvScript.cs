/*
 * Runs one adventure-script tag per message step and drives the matching effect on a character,
 * the background, the fade layer, audio, choice dialogs or scene loading. Next finishes any shake
 * or fade still in progress, stores the character, has Analysis turn the tag and its two
 * parameters into a command, then calls Run. Run returns true when the effect ends later through a
 * callback to Comp, and false when it is already done, in which case Next calls Comp itself. Comp
 * settles the pending effect for the current command, clears the running flag, resumes the
 * "Message" pause group and starts the message for the stored character. Because Run and Comp both
 * branch on _command, it must stay unchanged between them, apart from the rewrites Run itself
 * makes when skipping.
 */
namespace Adv
{
	using System.Collections.Generic;
	using UnityEngine;
	using SCRIPT_COMMAND = StdAdv.SCRIPT_COMMAND;
	using POS = StdAdv.POS;
	using ScenarioUserInfo = StdAdv.ScenarioUserInfo;

	/// <summary>
	/// アドバンス用タグを実行するスクリプト.
	/// </summary>
	public class AdvScript : MonoBehaviour 
	{
		/// <summary>
		/// Free-format move read from one parameter string: duration in seconds, then start x,y,
		/// then end x,y.
		/// </summary>
		private struct MovePosData
		{
			public Vector2 _from;	// 移動前座標.
			public Vector2 _to;		// 移動後座標.
			public float _frame_sec;	// 移動時間(秒単位).
		
			/// <summary>
			/// Null or empty input leaves every field as it was, which is all zero for a freshly
			/// created struct.
			/// </summary>
			public void SetData_fromParamStr(string param_str)
			{
				if(string.IsNullOrEmpty(param_str) == true)
				{
					return;
				}

				// 「/」文字と「->」文字をカンマに置き換え.
				param_str = param_str.Replace("/", ",");
				param_str = param_str.Replace("->", ",");

				// Example: "0.5/100,0->200,0" becomes "0.5,100,0,200,0", giving five fields;
				// fields past the fifth are ignored and missing ones stay 0.
				string[] params_ = param_str.Split(',');
				float[] data = new float[5];
				for(int i = 0; i < params_.Length; ++i)
				{
					if(i >= data.Length)
					{
						break;
					}

					// TryParse writes 0 when a field is not a number, so bad text yields 0 rather
					// than an exception.
					float.TryParse(params_[i], out data[i]);
				}

				int index = 0;
				// Field order is fixed: seconds, from.x, from.y, to.x, to.y.
				_frame_sec = data[index++];
				_from.x = data[index++];
				_from.y = data[index++];
				_to.x = data[index++];
				_to.y = data[index++];
			}
		}

		/// <summary>
		/// True while an effect started by Run is waiting for Comp; read through IsScriptRunning.
		/// </summary>
		private bool _runnning = false;
		private SCRIPT_COMMAND _command = SCRIPT_COMMAND.NONE;
		private AdvChara _chara = null;

		/// <summary>
		/// Holds exactly two entries after Analysis with a non-empty tag; after an empty tag it is
		/// empty, and the command is then NONE, so Run never indexes it.
		/// </summary>
		private List<string> _param = new List<string>();

		// 選択肢登録用.
		private List<Dictionary<string, object>> _select_param = new List<Dictionary<string, object>> ();	// アドバンスの処理に必要なデータ.

		// フェード中かどうか.
		private bool _fading = false;

		// 選択肢確認画面用.
		[SerializeField] private GameObject _obj_confirm_parent = null;

		public delegate void DelegateFunc();
		
		
		/// <summary>
		/// 運命分岐スクリプトを実行中かどうか.
		/// </summary>
		/// <returns><c>true</c> script running; otherwise, <c>false</c>.</returns>
		public bool IsScriptRunning()
		{
			return _runnning;
		}
		
		
		/// <summary>
		/// スクリプトを分析する.
		/// </summary>
		/// <param name="a_script">スクリプト文字列.</param>
		public void Analysis(string a_script, string a_param0, string a_param1)
		{
			// Reset first so that an empty tag leaves the command at NONE and Run does nothing.
			_command = SCRIPT_COMMAND.NONE;
			_param.Clear();
			
			// Both parameters are stored as given, even when null or empty, because Run reads them
			// as _param[0] and _param[1].
			if(a_script != string.Empty)
			{
				_command = StdAdv.GetCommand_fromString(a_script);
				_param.Add(a_param0);
				_param.Add(a_param1);
			}
		}
		
		
		/// <summary>
		/// 次へ.
		/// </summary>
		public bool Next(AdvChara a_chara, string a_script, string _param0, string _param1, bool a_skip=false)
		{
			// 揺れとフェードを完了させる.
			if(_chara != null)
			{
				// The shake of the previous character is finished before _chara is replaced,
				// because effects such as CHARA_SHAKE and SHAKE return at once and keep running
				// until the next step.
				_chara.ShakeComp();
			}
			((AdvManager)CommonManager.Instance).GetBg().ShakeComp();
			((AdvManager)CommonManager.Instance).GetFade().FadeComp();

			// The character is stored before Analysis and Run, since Run and the later Comp act on
			// _chara.
			_chara = a_chara;
			Analysis(a_script, _param0, _param1);
			_runnning = Run(a_skip);
				
			// スクリプト実行部分を静止.
			Pauser.Pause("Message", false, false);

			// 実行中でないなら終了完了を即時通知.
			if(_runnning == false)
			{
				// Comp also starts the message, so a command that finished at once shows its text
				// straight away.
				Comp();
			}
			// Returns false in every case; callers learn whether an effect is still running
			// through IsScriptRunning.
			return false;
		}
		
		
		/// <summary>
		/// 1前後の処理を実行する.
		/// </summary>
		/// <returns><c>true</c> 実行中; otherwise, <c>false</c>.</returns>
		public bool Run(bool a_skip=false)
		{
			bool _ret = false;
			
			switch(_command)
			{
			// ■ないなら何もしない.
			case SCRIPT_COMMAND.NONE:
				break;

			// ■シーン遷移する.
			case SCRIPT_COMMAND.SCENE:
				{
					// An empty or null first parameter falls back to StdAdv._next_scene, and if
					// that is null, to the back scene given by FadeManager.
					string next_scene = (_param[0] == string.Empty || _param[0] == null) ? ((StdAdv._next_scene == null) ? FadeManager.Instance.GetBackScene() : StdAdv._next_scene) : _param[0];
					((AdvManager)CommonManager.Instance).LoadLevel(next_scene);
				}
				break;
				
			// ■シナリオ切り替え.
			case SCRIPT_COMMAND.SCENARIO:
				// Stores the new scenario id, then reloads the currently loaded level so that it
				// starts with that scenario.
				StdAdv._adv_id = _param[0];
				((AdvManager)CommonManager.Instance).LoadLevel(Application.loadedLevelName);
				break;
				
			// ■選択肢登録.
			// ■選択アイテム登録.
			case SCRIPT_COMMAND.SELECT:
			case SCRIPT_COMMAND.SELECT_ITEM:
				// 選択肢(or 選択アイテム)情報登録.
				Dictionary<string, object> obj = new Dictionary<string, object> ();
				// Entries collect in _select_param across Run calls; each call adds one.
				obj["adv_id"] = _param[0];
				obj["text"] = (_command == SCRIPT_COMMAND.SELECT) ? _param[1] : string.Empty;
				// SELECT stores its text and item id -1; SELECT_ITEM stores empty text and parses
				// the second parameter with int.Parse, which throws on non-numeric text.
				obj["item_id"] = (_command == SCRIPT_COMMAND.SELECT) ? -1 : int.Parse(_param[1]);
				_select_param.Add(obj);

				// 選択肢登録数が3つになったら確認オブジェクトを生成.
				if(_select_param.Count >= 3)
				{
					// Once three entries exist a confirm dialog is built; the prefab depends only
					// on the command of the third entry, e.g. SELECT, SELECT, SELECT_ITEM loads
					// the item prefab.
					ScenarioUserInfo scn_data = ((AdvManager)CommonManager.Instance).GetScenarioUserInfo ();
					GameObject obj_confirm = null; 
					if(_command == SCRIPT_COMMAND.SELECT)
					{
						obj_confirm = Instantiate(Resources.Load("Prefabs/Adv/ConfirmSelectText")) as GameObject;
					}
					else
					{
						obj_confirm = Instantiate(Resources.Load("Prefabs/Adv/ConfirmSelectItem")) as GameObject;
					}
					obj_confirm.transform.parent = _obj_confirm_parent.transform;
					obj_confirm.transform.localPosition = Vector3.zero;
					ConfirmAdvSelect confirm = obj_confirm.GetComponent<ConfirmAdvSelect> (); 
					// Without scenario user info the select state passed is 0.
					confirm.Init(_select_param, (scn_data != null) ? scn_data._select_state : 0);
					confirm.On();

					// 選択肢登録リストをクリア.
					_select_param.Clear();
				}
				break;
				
			// ■BGMの再生.
			case SCRIPT_COMMAND.PLAY_BGM:
				{
					// When skipping, the command becomes NONE so nothing plays and GetCommand
					// reports no command.
					if(a_skip == true)
					{
						_command = SCRIPT_COMMAND.NONE;
					}
					else
					{
						string bgm_name = _param[0];

						if(bgm_name != string.Empty)
						{
							// An empty second parameter means no fade; otherwise it is parsed as
							// seconds, e.g. "1.5" fades over 1.5 s.
							float fade_sec = (_param[1] == string.Empty) ? 0.0f : float.Parse(_param[1]);
							AudioManager.PlayBgm(bgm_name, fade_sec);
						}
					}
				}
				break;
				
			// ■BGMの停止.
			case SCRIPT_COMMAND.STOP_BGM:
				{
					// Stopping still happens when skipping, but always without a fade.
					float fade_sec = (_param[1] == string.Empty || a_skip == true) ? 0.0f : float.Parse(_param[1]);
					AudioManager.StopBgm(fade_sec);
				}
				break;
				
			// ■SEの再生.
			case SCRIPT_COMMAND.PLAY_SE:
				{
					// As with BGM, skipping turns the command into NONE and plays nothing.
					if(a_skip == true)
					{
						_command = SCRIPT_COMMAND.NONE;
					}
					else
					{
						string se_name = _param[0];
						if(se_name != string.Empty)
						{
							AudioManager.PlaySe(se_name);
						}
					}
				}
				break;
				
			// ■ボイスの再生.
			case SCRIPT_COMMAND.PLAY_VOICE:
				{
					if(a_skip == true)
					{
						_command = SCRIPT_COMMAND.NONE;
					}
					else
					{
						string voice_str = _param[0];
						if(voice_str != string.Empty)
						{	// キャラ変更ボイス.
							// The number of "/"-separated fields picks the voice form: 2 uses both
							// ids, 3 skips the middle field, 4 plays as 3 (PlayVoice takes no scene id). Any other
							// count plays nothing.
							List<string> voice_data = Common.SplitText(voice_str, "/");
							// Every field used is read with int.Parse, so non-numeric ids throw.
							if(voice_data.Count == 2)
							{
								AudioManager.PlayVoice(int.Parse(voice_data[0]), 
								                       int.Parse(voice_data[1]));
							}
							// ADVボイス.
							else if(voice_data.Count == 3)
							{
								AudioManager.PlayVoice(int.Parse(voice_data[0]), 
								                       int.Parse(voice_data[2]));
							}
							// マップ探索ボイス.
							else if(voice_data.Count == 4)
							{
								AudioManager.PlayVoice(int.Parse(voice_data[0]), 
								                           int.Parse(voice_data[2]));
							}
						}
					}
				}
				break;
				
			// ■名前変更.
			case SCRIPT_COMMAND.NAME_CHANGE:
				// Only during the opening tutorial, and only if the name dialog exists, does this
				// step wait; the dialog's callback then calls Comp. Otherwise Run returns false
				// and the step completes at once.
				if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening() == true)
				{
					ConfirmAdvInputName confirm = ((AdvManager)CommonManager.Instance).GetConfirmInputName ();
					if(confirm != null)
					{
						confirm.Open(()=>
						{
							Comp();
						});
						_ret = true;
					}
				}
				break;
				
			// ■「中央を左に移動する」以外のSET系.
			case SCRIPT_COMMAND.SET_LEFT:
			case SCRIPT_COMMAND.SET_CENTER:
			case SCRIPT_COMMAND.SET_RIGHT:
			case SCRIPT_COMMAND.SET_LEFT_OUT:
			case SCRIPT_COMMAND.SET_RIGHT_OUT:
				// Needs a character; each SET command maps to one fixed position.
				if(_chara != null)
				{
					POS set_pos = GetSetPos_fromCommand(_command);
					if(set_pos != POS.NONE)
					{
						_chara.SetPos(set_pos);
					}
				}
				break;
				
			// ■移動(フリーフォーマット).
			case SCRIPT_COMMAND.MOVE_POS:
				// Without a character nothing moves and Run returns false, so Next completes the
				// step at once.
				if(_chara == null)
				{
					break;
				}

				((AdvManager)CommonManager.Instance).UpdateCharaPriority(_chara);
				{
					// The character's draw priority is updated before the move is parsed and
					// started.
					MovePosData move_pos = new MovePosData();
					move_pos.SetData_fromParamStr(_param[0]);
					// Skipping jumps straight to the end point with zero duration and no callback,
					// so Run returns false and Next calls Comp.
					if(a_skip == true)
					{
						_chara.Move(move_pos._to, move_pos._to, 0.0f);
					}
					else
					{
						// Comp is the completion callback, so the message starts only once the
						// move ends.
						_chara.Move(move_pos._from, move_pos._to, move_pos._frame_sec, Comp);
						_ret = true;
					}
				}
				break;
				
			// ■移動(各パターン).
			case SCRIPT_COMMAND.MOVE_LEFT:
			case SCRIPT_COMMAND.MOVE_CENTER:
			case SCRIPT_COMMAND.MOVE_RIGHT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_LEFT_CENTER:
			case SCRIPT_COMMAND.MOVE_LEFT_RIGHT:
			case SCRIPT_COMMAND.MOVE_LEFT_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_LEFT_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_CENTER_LEFT:
			case SCRIPT_COMMAND.MOVE_CENTER_RIGHT:
			case SCRIPT_COMMAND.MOVE_CENTER_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_CENTER_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_LEFT:
			case SCRIPT_COMMAND.MOVE_RIGHT_CENTER:
			case SCRIPT_COMMAND.MOVE_RIGHT_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_LEFT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_CENTER:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_CENTER:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_RIGHT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT_OUT:
				if(_chara != null)
				{
					((AdvManager)CommonManager.Instance).UpdateCharaPriority(_chara);

					// The result always holds both "to" and "from" keys, so the lookups below
					// cannot miss.
					Dictionary<string, POS> pos = GetMovePos_fromCommand(_command);
					if(a_skip == true)
					{
						// Example: skipping MOVE_LEFT_CENTER gives to LEFT, the command becomes
						// SET_LEFT and the character is placed at LEFT; Comp then sees a SET
						// command and does not call MoveComp.
						_command = GetCommand_fromPos(pos["to"]);	// スキップの場合にMOVEをSETにする.
						POS set_pos = GetSetPos_fromCommand(_command);
						if(set_pos != POS.NONE)
						{
							_chara.SetPos(set_pos);
						}
					}
					else
					{
						// An empty parameter means 0.5 s; "from" is POS.NONE for the single-target
						// MOVE commands and is passed to Move as is.
						float frame_sec = (_param[0] == string.Empty) ? 0.5f : float.Parse(_param[0]);
						_chara.Move(pos["from"], pos["to"], frame_sec, Comp);
						_ret = true;
					}
				}
				break;
			
			// ■キャラ削除.
			case SCRIPT_COMMAND.CHARA_DELETE:
				if(_chara != null)
				{
					_chara.Delete();
				}
				break;

			// ■キャラを揺らす.
			case SCRIPT_COMMAND.CHARA_SHAKE:
				if(_chara != null)
				{
					// Default strength 15; Run returns false, so the message starts while the
					// shake continues until the next Next call finishes it.
					float v = (_param[0] == string.Empty) ? 15.0f : float.Parse(_param[0]);
					_chara.Shake(v);
				}
				break;

			// ■キャラをジャンプさせる.
			case SCRIPT_COMMAND.CHARA_JUMP:
				if(_chara != null)
				{
					// Skipping turns the command into NONE, so no jump happens and Comp has
					// nothing to finish.
					if(a_skip == true)
					{
						_command = SCRIPT_COMMAND.NONE;
					}
					else
					{
						_chara.Jump(Comp);
						_ret = true;
					}
				}
				break;

			// ■画面を揺らす.
			case SCRIPT_COMMAND.SHAKE:
				{
					// Like CHARA_SHAKE, the background shake runs on and is finished by the next
					// Next call.
					float v = (_param[0] == string.Empty) ? 15.0f : float.Parse(_param[0]);
					((AdvManager)CommonManager.Instance).GetBg().Shake(v);
				}
				break;

			// ■黒画面に切り替える.
			case SCRIPT_COMMAND.FADE_BLACK:
				{
					float fade_sec = (_param[0] == string.Empty) ? 1.0f : float.Parse(_param[0]);
					((AdvManager)CommonManager.Instance).GetFade().FadeOut(Color.black, fade_sec, Comp);
				// _fading stays true after a black or white fade-out until a FADE_IN completes in
				// Comp; default duration is 1 s.
				_fading = true;
					_ret = true;
				}
				break;

			// ■白画面に切り替える.
			case SCRIPT_COMMAND.FADE_WHITE:
				{
					float fade_sec = (_param[0] == string.Empty) ? 1.0f : float.Parse(_param[0]);
					((AdvManager)CommonManager.Instance).GetFade().FadeOut(Color.white, fade_sec, Comp);
				// Same as FADE_BLACK but to white; _fading is cleared only by a completed FADE_IN.
				_fading = true;
					_ret = true;
				}
				break;

			// ■フェードインする.
			case SCRIPT_COMMAND.FADE_IN:
				{
					float fade_sec = (_param[0] == string.Empty) ? 1.0f : float.Parse(_param[0]);
					((AdvManager)CommonManager.Instance).GetFade().FadeIn(fade_sec, Comp);
					((AdvManager)CommonManager.Instance).GetMessage().SetMessageText(string.Empty);
					// The message text is cleared before the fade-in finishes, so old text is not
					// shown as the screen returns.
					_ret = true;
				}
				break;
			}

			return _ret;
		}
		
		
		/// <summary>
		/// 完了通知.
		/// </summary>
		public void Comp()
		{
			// Commands that Run rewrote to NONE or a SET command fall through this switch with
			// nothing to finish.
			switch(_command)
			{
			// ■移動(各パターン).
			case SCRIPT_COMMAND.MOVE_LEFT:
			case SCRIPT_COMMAND.MOVE_CENTER:
			case SCRIPT_COMMAND.MOVE_RIGHT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_LEFT_CENTER:
			case SCRIPT_COMMAND.MOVE_LEFT_RIGHT:
			case SCRIPT_COMMAND.MOVE_LEFT_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_LEFT_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_CENTER_LEFT:
			case SCRIPT_COMMAND.MOVE_CENTER_RIGHT:
			case SCRIPT_COMMAND.MOVE_CENTER_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_CENTER_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_LEFT:
			case SCRIPT_COMMAND.MOVE_RIGHT_CENTER:
			case SCRIPT_COMMAND.MOVE_RIGHT_LEFT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_LEFT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_CENTER:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT:
			case SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT_OUT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_CENTER:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_RIGHT:
			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT_OUT:
			// ■移動(フリーフォーマット).
			case SCRIPT_COMMAND.MOVE_POS:
				if(_chara != null)
				{
					_chara.MoveComp();
				}
				break;
				
			// ■キャラをジャンプさせる.
			case SCRIPT_COMMAND.CHARA_JUMP:
				if(_chara != null)
				{
					_chara.JumpComp();
				}
				break;

			// ■黒/白画面に切り替える.
			case SCRIPT_COMMAND.FADE_BLACK:
			case SCRIPT_COMMAND.FADE_WHITE:
			case SCRIPT_COMMAND.FADE_IN:
				((AdvManager)CommonManager.Instance).GetFade().FadeComp();
				// Only a fade-in clears _fading; a black or white fade-out leaves the screen
				// marked as faded.
				if(_command == SCRIPT_COMMAND.FADE_IN)
				{
					_fading = false;
				}
				break;
			}

			// These steps run for every command, including NONE, so every call restarts the
			// message flow.
			_runnning = false;

			// スクリプト実行部分を再始動.
			Pauser.Resume("Message");

			// 演出が終わったのでメッセージを表示開始.
			((AdvManager)CommonManager.Instance).GetMessage().MessageStart(_chara);
		}
		

		/// <summary>
		/// Commands follow MOVE_&lt;to&gt;_&lt;from&gt;: MOVE_LEFT_CENTER gives to LEFT, from
		/// CENTER; single-target commands give from NONE, and any other command gives NONE for
		/// both.
		/// </summary>
		public Dictionary<string, POS> GetMovePos_fromCommand(SCRIPT_COMMAND a_command)
		{
			Dictionary<string, POS> ret = null;

			switch(a_command)
			{
			case SCRIPT_COMMAND.MOVE_LEFT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT}, {"from", POS.NONE}};
				break;

			case SCRIPT_COMMAND.MOVE_CENTER:
				ret = new Dictionary<string, POS>{{"to", POS.CENTER}, {"from", POS.NONE}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT}, {"from", POS.NONE}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT_OUT}, {"from", POS.NONE}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT_OUT}, {"from", POS.NONE}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_CENTER:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT}, {"from", POS.CENTER}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_RIGHT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT}, {"from", POS.RIGHT}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_LEFT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT}, {"from", POS.LEFT_OUT}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_RIGHT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT}, {"from", POS.RIGHT_OUT}};
				break;

			case SCRIPT_COMMAND.MOVE_CENTER_LEFT:
				ret = new Dictionary<string, POS>{{"to", POS.CENTER}, {"from", POS.LEFT}};
				break;

			case SCRIPT_COMMAND.MOVE_CENTER_RIGHT:
				ret = new Dictionary<string, POS>{{"to", POS.CENTER}, {"from", POS.RIGHT}};
				break;

			case SCRIPT_COMMAND.MOVE_CENTER_LEFT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.CENTER}, {"from", POS.LEFT_OUT}};
				break;

			case SCRIPT_COMMAND.MOVE_CENTER_RIGHT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.CENTER}, {"from", POS.RIGHT_OUT}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_LEFT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT}, {"from", POS.LEFT}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_CENTER:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT}, {"from", POS.CENTER}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_LEFT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT}, {"from", POS.LEFT_OUT}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_RIGHT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT}, {"from", POS.RIGHT_OUT}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_OUT_LEFT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT_OUT}, {"from", POS.LEFT}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_OUT_CENTER:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT_OUT}, {"from", POS.CENTER}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT_OUT}, {"from", POS.RIGHT}};
				break;

			case SCRIPT_COMMAND.MOVE_LEFT_OUT_RIGHT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.LEFT_OUT}, {"from", POS.RIGHT_OUT}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT_OUT}, {"from", POS.LEFT}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_CENTER:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT_OUT}, {"from", POS.CENTER}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_RIGHT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT_OUT}, {"from", POS.RIGHT}};
				break;

			case SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT_OUT:
				ret = new Dictionary<string, POS>{{"to", POS.RIGHT_OUT}, {"from", POS.LEFT_OUT}};
				break;

			default:
				ret = new Dictionary<string, POS>{{"to", POS.NONE}, {"from", POS.NONE}};
				break;
			}
			return ret;
		}

		/// <summary>
		/// Maps the five SET commands to positions; any other command gives POS.NONE, which Run
		/// treats as nothing to do.
		/// </summary>
		public POS GetSetPos_fromCommand(SCRIPT_COMMAND a_command)
		{
			POS ret = POS.NONE;

			switch(a_command)
			{
			case SCRIPT_COMMAND.SET_LEFT:
				ret = POS.LEFT;
				break;

			case SCRIPT_COMMAND.SET_CENTER:
				ret = POS.CENTER;
				break;

			case SCRIPT_COMMAND.SET_RIGHT:
				ret = POS.RIGHT;
				break;

			case SCRIPT_COMMAND.SET_LEFT_OUT:
				ret = POS.LEFT_OUT;
				break;

			case SCRIPT_COMMAND.SET_RIGHT_OUT:
				ret = POS.RIGHT_OUT;
				break;

			default:
				ret = POS.NONE;
				break;
			}
			return ret;
		}

		/// <summary>
		/// Inverse of GetSetPos_fromCommand; POS.NONE or any unlisted position yields
		/// SCRIPT_COMMAND.NONE.
		/// </summary>
		public SCRIPT_COMMAND GetCommand_fromPos(POS a_pos)
		{
			SCRIPT_COMMAND ret = SCRIPT_COMMAND.NONE;

			switch(a_pos)
			{
			case POS.LEFT:
				ret = SCRIPT_COMMAND.SET_LEFT;
				break;

			case POS.CENTER:
				ret = SCRIPT_COMMAND.SET_CENTER;
				break;

			case POS.RIGHT:
				ret = SCRIPT_COMMAND.SET_RIGHT;
				break;

			case POS.LEFT_OUT:
				ret = SCRIPT_COMMAND.SET_LEFT_OUT;
				break;

			case POS.RIGHT_OUT:
				ret = SCRIPT_COMMAND.SET_RIGHT_OUT;
				break;
			}
			return ret;
		}


		/// <summary>
		/// Reflects the rewrites Run makes when skipping: NONE after skipped audio or a skipped
		/// jump, a SET command after a skipped MOVE.
		/// </summary>
		public SCRIPT_COMMAND GetCommand()
		{
			return _command;
		}

		/// <summary>
		/// True from a black or white fade-out until a fade-in completes.
		/// </summary>
		public bool IsFading()
		{
			return _fading;
		}

		#region MonoBehaviourメソッド.
		/// <summary>
		/// 初期化.
		/// </summary>
		void Awake () 
		{
		}


		/// <summary>
		/// 開始.
		/// </summary>
		void Start () 
		{
		}
		

		/// <summary>
		/// 更新.
		/// </summary>
		void Update () 
		{
		}
		#endregion
	}
}
