/*
 * Shows one challenge row and runs its reward-receive flow. SetData stores the row data and writes
 * the id, name, progress bar, reward icon and time limit, then picks the receive or the detail
 * button; Update refreshes an HH:MM:SS countdown while _count_down_flg is set. The detail button
 * builds a ChallengeDetail.DetailData from the stored _row_data. The receive button posts the
 * challenge id to the server; on success it starts the reward notice and calls AfterRecieve on the
 * scene manager. SetChallengeSceneManager must be called before either button is used, because
 * both paths go through that manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Challenge
{
	public class ChallengeRow : MonoBehaviour
	{
		/// <summary>
		/// Counts and the id are kept as strings but must parse as int, because SetData,
		/// OpenDetailDialog and Recieve call int.Parse on _value, _clear_value and _challenge_id,
		/// which throws on non-numeric text.
		/// </summary>
		public struct ChallengeRowData
		{
			public int			_challenge_type;	// 案件タイプ
			public string		_challenge_id;		// 案件ID
			public string		_obj_id;			// オブジェクトID
			public string		_challenge_name;	// 案件名
			public string		_item_name;			// 達成するとゲットできる物
			public string		_value;				// 現在の値
			public string		_clear_value;		// クリアに必要な値
			public string		_value_unit;		// 値の単位
			public int			_clear_chk;			// クリアチェック
			public string		_icon_path;			// アイコンへのパス
			public string		_icon_num;			// アイコンの個数
			public int			_icon_type;			// アイコンタイプ
			public int			_icon_id;			// アイコンID
			public int			_icon_pose;			// アイコンポーズ
			public int			_icon_costume;		// アイコンコスチューム
			public int			_icon_extra_data;	// アイコン追加データ
			public string		_chara_position;	// キャラポジション
			public bool			_haveEndTime;		// 制限時間が存在するかどうか
			public DateTime		_end_time;			// 制限時間
			public string		_detail_message;	// 詳細で見たい時のメッセージ
			public bool			_new_flg;			// ニューフラグと受取済みフラグ
		}

		[SerializeField] private GameObject	_progress;
		[SerializeField] private GameObject	_icon;
		[SerializeField] private GameObject	_no;
		[SerializeField] private GameObject	_name;
		[SerializeField] private GameObject	_item_name;
		[SerializeField] private GameObject	_value;
		[SerializeField] private GameObject	_complete;
		[SerializeField] private GameObject	_uncomplete;
		[SerializeField] private TextUnit	_end_time;
		[SerializeField] private GameObject	_draw_time_obj;
		[SerializeField] private ButtonAction _detail_btn;
		[SerializeField] private ButtonAction _recieve_btn;
		[SerializeField] private GameObject _new_obj;

		/// <summary>
		/// Set in the inspector, this makes SetData draw the row as cleared through CompleteON. The
		/// change is made on the local copy only, so _row_data keeps the server values.
		/// </summary>
		[SerializeField] private bool		_complete_draw_flg;

		/// <summary>
		/// Copy of the data taken at the start of SetData. SetData later rewrites its icon type and
		/// id, and OpenDetailDialog, SuccessRecieve, ChangeComplete and Update all read from it.
		/// </summary>
		private ChallengeRowData			_row_data;
		private bool		_count_down_flg;
		private ChallengeSceneManager		_challenge_scene_manager;
		[SerializeField] private ObjectIcon.SIZE	_icon_size = ObjectIcon.SIZE.SIZE_96;

		public void SetChallengeSceneManager(ChallengeSceneManager challenge_scene_manager)
		{
			_challenge_scene_manager = challenge_scene_manager;
		}
		/// <summary>
		/// データ更新
		/// </summary>
		void OnValidate()
		{
			// OnValidate runs in the editor when inspector values change. A null id means SetData
			// has never run, so there is nothing to redraw.
			if(_row_data._challenge_id != null)
			{
				SetData(_row_data);
			}
		}

		void Update()
		{
			if(_count_down_flg)
			{
				// A negative span is treated as deadline passed: the display is clamped to
				// 00:00:00, the detail button is hidden and counting stops. Only hours, minutes
				// and seconds are shown, and SetData starts this countdown only when less than a
				// whole day remains. For example, 1 h 5 m 9 s shows "01:05:09".
				System.TimeSpan diff_time = TimeManager.DiffTime(_row_data._end_time);
				if(diff_time.TotalSeconds < 0)
				{
					diff_time = System.TimeSpan.Zero;
					_detail_btn.gameObject.SetActive(false);
					_count_down_flg = false;
				}
				string time_text = diff_time.Hours.ToString().PadLeft(2, '0') + ":";
				time_text += diff_time.Minutes.ToString().PadLeft(2, '0') + ":";
				time_text += diff_time.Seconds.ToString().PadLeft(2, '0');
				_end_time.SetText(time_text);
			}
		}

		public void SetData(ChallengeRowData in_data)
		{
			if(_recieve_btn != null)
			{
				_recieve_btn.SetActionFunction(PushReceiveBtn);
			}
			
			_row_data = in_data;
			// CompleteON runs after _row_data was copied, so only the values drawn below see the
			// cleared state.
			if(_complete_draw_flg)
			{
				CompleteON(ref in_data);
			}
			// ID
			_no.GetComponent<TextUnit>().SetText(in_data._challenge_id);
			// 案件名
			_name.GetComponent<TextUnit>().SetText(in_data._challenge_name);

			// 進捗
			if(in_data._clear_chk > 0)
			{
				// クリア
				_complete.SetActive(true);
				// A cleared row always gets a full bar, with text "value/clear_value".
				_uncomplete.SetActive(false);
			    _progress.GetComponent<ChallengeProgress>().SetPer(100);
			    _value.GetComponent<TextUnit>().SetText(in_data._value + "/" + in_data._clear_value);
			}
			else
			{
				//未クリア
				_complete.SetActive(false);
				_uncomplete.SetActive(true);
				// An uncleared row whose value has reached the target, such as "5" against "5",
				// offers the receive button; otherwise it offers the detail button.
				if(int.Parse(in_data._value) >= int.Parse(in_data._clear_value))
				{
					_recieve_btn.gameObject.SetActive(true);
					_detail_btn.gameObject.SetActive(false);
				}
				else
				{
					_recieve_btn.gameObject.SetActive(false);
					_detail_btn.gameObject.SetActive(true);
				}
				// The percentage is value/target×100, truncated when cast, so "3" against "4"
				// gives 75.
				float per = (float.Parse(in_data._value) / float.Parse(in_data._clear_value)) * 100.0f;
				int unfinished = int.Parse(in_data._clear_value) - int.Parse(in_data._value);
				_value.GetComponent<TextUnit>().SetText(in_data._value + "/" + in_data._clear_value);
				//進捗
				_progress.GetComponent<ChallengeProgress>().SetPer((int)per);
			}

			// アイコン
			ObjectIcon obj_icon = _icon.GetComponent<ObjectIcon>();
			// Type 1 is a character reward with rarity and a plain name. Every other type is drawn
			// at the same size with "×count" after the name.
			if(in_data._icon_type == 1)
			{
				// キャラ
				obj_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, _icon_size, in_data._icon_id, in_data._icon_pose, in_data._icon_costume, ObjectIcon.FRAME.NOT_TOUCH);
				obj_icon.SetRarity(in_data._icon_extra_data, 1);
				// 名前
				_item_name.GetComponent<TextUnit>().SetText(in_data._item_name);
			}
			else
			{
				// Type 3 becomes type 4 with icon id 0, and any other non-character type becomes
				// type 2. The icon is drawn from the rewritten _row_data type, and these rewritten
				// values are also what OpenDetailDialog and SuccessRecieve pass on.
				if(in_data._icon_type == 3)
				{
					// キャラ花道をルーレットで追加したことをクライアントが把握していないため応急処置
					in_data._icon_id = 0;
					_row_data._icon_id = 0;
					_row_data._icon_type = 4;
				}
				else
				{
					_row_data._icon_type = 2;
				}
				// カード
				obj_icon.SetIcon((ObjectIcon.TYPE)_row_data._icon_type, _icon_size, in_data._icon_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
				// 名前
				_item_name.GetComponent<TextUnit>().SetText(in_data._item_name + "×" + in_data._icon_num);
			}

			// The detail button is rebound on every SetData, and the receive button is rebound at
			// the top of SetData.
			_detail_btn.SetActionFunction(OpenDetailDialog);

			// 制限時間
			if(in_data._haveEndTime)
			{
				// 制限時間有り
				TimeSpan diff_time = TimeManager.DiffTime(in_data._end_time);
				// With a whole day or more left, a fixed "…年…月…日まで" date replaces the countdown,
				// the "text_time_limit" child is hidden and the text is moved one unit left.
				if(diff_time.Days>0)
				{
					// 残り1日以上
					GameObject time_obj = Common.GetFindGameObj_formPath(_draw_time_obj ,"text_time_limit");
					time_obj.SetActive(false);
					DateTime end_time = in_data._end_time;
					// 時間を年、月、日にフォーマット
					string time_string = end_time.Year.ToString().PadLeft(2, '0') + "年";
					time_string += end_time.Month.ToString().PadLeft(2, '0') + "月";
					time_string += end_time.Day.ToString().PadLeft(2, '0') + "日";
					time_string += "まで";
					_end_time.transform.position = _end_time.transform.position + new Vector3(-1.0f, 0.0f, 0.0f);
					_end_time.SetText(time_string);
					_count_down_flg = false;
				}
				else
				{
					// With less than a day left, or a past deadline, the same countdown logic as
					// Update runs once here so the text is right before the first frame. The text
					// is coloured yellow.
					_count_down_flg = true;
					// 残り1日未満ならカウントダウン
					diff_time = TimeManager.DiffTime(_row_data._end_time);
					if(diff_time.TotalSeconds < 0)
					{
						diff_time = System.TimeSpan.Zero;
						_detail_btn.gameObject.SetActive(false);
						_count_down_flg = false;
					}
					string time_text = diff_time.Hours.ToString().PadLeft(2, '0') + ":";
					time_text += diff_time.Minutes.ToString().PadLeft(2, '0') + ":";
					time_text += diff_time.Seconds.ToString().PadLeft(2, '0');
					_end_time.SetText(time_text);
					// 色替え
					_end_time.SetColor(new Color(1, 1, 0));
				}
			}
			else
			{
				// 制限時間なし
				//				end_timeを空に
				_end_time.SetText(string.Empty);
				// With no time limit, the text is cleared, the countdown stops and the whole time
				// display is hidden.
				_count_down_flg = false;
				_draw_time_obj.SetActive(false);
			}
			
			// ニューフラグ
			_new_obj.SetActive(in_data._new_flg);
		}
		/// <summary>
		/// Sets the layer on obj and, recursively, on every descendant.
		/// </summary>
		private void SetLayerForObject(GameObject obj, int layer)
		{
			obj.layer = layer;
			foreach(Transform child in obj.transform)
			{
				SetLayerForObject(child.gameObject, layer);
			}
		}

		/// <summary>
		/// Marks the data as cleared and sets the current value to the target, so the row shows a
		/// full bar and "N/N".
		/// </summary>
		private void CompleteON(ref ChallengeRowData out_data)
		{
			out_data._clear_chk = 1;
			out_data._value = out_data._clear_value;
		}

		private void OpenDetailDialog()
		{
			// 詳細ダイアログを開く
			ChallengeDetail.DetailData detail_data = new ChallengeDetail.DetailData();
			detail_data.icon_id = _row_data._icon_id;
			detail_data.icon_type = _row_data._icon_type;
			detail_data.name = _row_data._item_name + "×" + _row_data._icon_num;
			detail_data.challenge_id = int.Parse(_row_data._challenge_id);
			detail_data.challenge_text = _row_data._challenge_name;
			detail_data.icon_costume = _row_data._icon_costume;
			detail_data.icon_pose = _row_data._icon_pose;
			// The end time is shown as month, day, hour and minute, each padded to two digits.
			// Rows without a limit get an empty end date.
			if(_row_data._haveEndTime)
			{
				DateTime end_time = _row_data._end_time;
				// 時間を日、時、分にフォーマット
				string time_string = end_time.Month.ToString().PadLeft(2, '0') + "月";
				time_string += end_time.Day.ToString().PadLeft(2, '0') + "日";
				time_string += end_time.Hour.ToString().PadLeft(2, '0') + "時";
				time_string += end_time.Minute.ToString().PadLeft(2, '0') + "分";
				detail_data.end_date = time_string;
			}
			else
			{
				detail_data.end_date = string.Empty;
			}
			detail_data.detail_text = _row_data._detail_message;
			_challenge_scene_manager.GetChallengeDetail().SetData(detail_data);
		}

		void PushReceiveBtn()
		{
			// Disabling the button and swapping in an empty action stops repeated taps from
			// sending more requests while the first one is pending.
			_recieve_btn.SetActive(false);
			_recieve_btn.SetActionFunction(()=>{});

			Recieve();
		}
		private void Recieve()
		{
			// The new flag for this challenge is set in the manager before the request is sent, so
			// it is set even if the request fails.
			_challenge_scene_manager.SetDrawNewFlg(int.Parse(_row_data._challenge_id), true);
			
			HttpLoader loader = new HttpLoader();
			string url = Common.GetWebServerURL("web/challenge/exe_present_challenge.php");
			Dictionary<string, object> parameter = new Dictionary<string, object>();
			parameter.Add("challenge_id", int.Parse(_row_data._challenge_id));
			// The loader must be started up before requests and the completion callback are added,
			// and StartRequest comes last.
			loader.Startup();
			// ここから通信リクエストを複数設定する
			loader.AddRequest("ChallengeRecieve", url, parameter);
			loader.SetCmpCallback( SuccessRecieve );
			// リクエスト開始
			loader.StartRequest();
		}
	
		/// <summary>
		/// Runs when the request completes. It copies the reward fields from _row_data, whose icon
		/// type SetData may have rewritten, into the reward notice, then lets the manager update
		/// its lists and shows this row's new marker.
		/// </summary>
		private void SuccessRecieve(HttpLoader http_loader)
		{
			ChallengeRecieveReward.RecieveRewardData recieve_reward_data;
			recieve_reward_data = new ChallengeRecieveReward.RecieveRewardData();
			recieve_reward_data._icon_type = _row_data._icon_type;
			recieve_reward_data._icon_id = _row_data._icon_id;
			recieve_reward_data._icon_name = _row_data._item_name;
			recieve_reward_data._icon_num = _row_data._icon_num;
			recieve_reward_data._icon_pose = _row_data._icon_pose;
			recieve_reward_data._icon_costume = _row_data._icon_costume;
			recieve_reward_data._icon_extra_data = _row_data._icon_extra_data;
			_challenge_scene_manager.GetChallengeRecieveReward().StartAnime(recieve_reward_data);

			_challenge_scene_manager.AfterRecieve(_row_data._challenge_type, _row_data._challenge_id);

			_new_obj.SetActive(true);
		}
		/// <summary>
		/// Switches the row to the cleared display without new data: full bar, "target/target"
		/// text, no time text and no countdown.
		/// </summary>
		public void ChangeComplete()
		{
			_complete.SetActive(true);
			_uncomplete.SetActive(false);
			_progress.GetComponent<ChallengeProgress>().SetPer(100);
			_value.GetComponent<TextUnit>().SetText(_row_data._clear_value + "/" + _row_data._clear_value);
			_end_time.SetText(string.Empty);
			_count_down_flg = false;
		}
		public void SetRecordId(int id)
		{
		}
	}
}
