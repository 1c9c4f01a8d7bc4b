/*
 * Lets the user raise the training holding limit (the extend value) by spending tokens. The
 * allowed values come from a table of extend and token rows, built lazily and sorted by extend;
 * the up and down buttons step between rows, and UpdateExtend clamps the choice between the
 * starting value and the highest value the owned tokens cover. Executing sends the chosen value to
 * the server, writes it into the local training data, refreshes the parent screen, plays the
 * effect and closes when the animation ends. Init wires the buttons and parent and must run before
 * Open, which only resets the starting value and shows the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Chara {
	public class ConfirmCharaTrainingLimitUp : ConfirmBase
	{
		#region TEXT
		/// <summary>
		/// #MAX_EXTEND# is replaced in Init with GetExtendLimit, the largest extend in the table.
		/// </summary>
		private readonly string NAVI_SERIF = "所持上限は＠<color=#FF103D>最大#MAX_EXTEND#まで</color>＠増やすことが＠出来ますよ！";
		#endregion

		#region COMPONENT
		[SerializeField]
		private TextUnit _text_before_token;
		[SerializeField]
		private TextUnit _text_after_token;
		[SerializeField]
		private TextUnit _text_extend;
		[SerializeField]
		private TextUnit _text_navi_serif;

		[SerializeField]
		private ButtonAction _button_extend;
		[SerializeField]
		private ButtonAction _button_up;
		[SerializeField]
		private ButtonAction _button_down;

		[SerializeField]
		private GameObject _obj_effect;
		[SerializeField]
		private AnimationCallback _anim_callback;
		#endregion

		#region INSTANCE

		#endregion
	
		#region PROPERTY
		#endregion

		#region VALUABLE
		private CharaTraining _parent;
		/// <summary>
		/// Starting limit and floor: the selection can't go below it and every cost is counted from
		/// it.
		/// </summary>
		private int _init_extend;
		/// <summary>
		/// The value currently chosen on screen and the one sent to the server.
		/// </summary>
		private int _extend;
		private List<Dictionary<string, int>> _extend_data;
		/// <summary>
		/// One loader reused for every request; ExeExtendCoroutine calls Startup on it before each
		/// one.
		/// </summary>
		private HttpLoader _http_loader = new HttpLoader();
		#endregion
	
		#region INIT
		public void Init(CharaTraining a_parent) {
			_parent = a_parent;

			GameLib.TrainingData training_data = GameLib.GameMgr.GetInstance().GetTrainingData();
			// Without training data the values keep whatever they held and UpdateExtend is not
			// run.
			if (training_data != null) {
				_init_extend = training_data._extend;
				_extend = training_data._extend;
				
				UpdateExtend(_extend);
			}

			_button_extend.SetDecisionState(ButtonAction.State.NONE);
			_button_extend.SetActionFunction(delegate() {
				ExeExtend();
			});

			_button_up.SetDecisionState(ButtonAction.State.NONE);
			_button_up.SetActionFunction(delegate() {
				int ext = GetExtendNext(_extend);
				UpdateExtend(ext);
			});

			_button_down.SetDecisionState(ButtonAction.State.NONE);
			_button_down.SetActionFunction(delegate() {
				int ext = GetExtendBack(_extend);
				UpdateExtend(ext);
			});

			// Set only here, so later Open calls don't change this text.
			string text = NAVI_SERIF.Replace("#MAX_EXTEND#", GetExtendLimit().ToString());
			_text_navi_serif.SetText2(text);

			Stop();
			Off();
		}

		public void Open(int a_init_extend) {
			_init_extend = a_init_extend;
			_extend = a_init_extend;

			UpdateExtend(_extend);

			Stop();
			On();
		}

		public void Play(Action a_finish_callback = null) {
			_anim_callback.SetCallbackAnimationFinish(a_finish_callback);
			_obj_effect.SetActive(true);
		}

		public void Stop() {
			_obj_effect.SetActive(false);
		}

		private void UpdateExtend(int a_extend) {
			UserItemHolder user_item_holder = Singleton<UserItemHolder>.GetInstance();
			int user_token_num = user_item_holder.GetItemNum(((int)StdItem.ITEM.TOKEN).ToString());

			int extend_max = GetExtendMax();
			// Clamps the request into [_init_extend, GetExtendMax()], so presses past either end
			// settle on that end.
			if (a_extend < _init_extend) {
				a_extend = _init_extend;
			} else if (a_extend > extend_max) {
				a_extend = extend_max;
			}

			int cost = GetExtendCost(_init_extend, a_extend);
			if (cost != -1) {
				_extend = a_extend;

				_text_extend.SetText(a_extend.ToString());

				_text_before_token.SetText(user_token_num.ToString(), 0, true);
				// Owned tokens minus the running cost from _init_extend up to the chosen value.
				_text_after_token.SetText((user_token_num - cost).ToString(), 0, true);

				// Up is disabled at the affordable maximum; down and the execute button are
				// disabled at the starting value, so nothing can be bought without raising it.
				_button_up._invalid_flg = a_extend >= extend_max;
				_button_down._invalid_flg = a_extend <= _init_extend;

				_button_extend._invalid_flg = a_extend <= _init_extend;
			}
		}

		/// <summary>
		/// Walks the steps above the starting extend while the running cost is affordable; returns
		/// the last affordable extend, or the starting extend when even the first step in the table is too costly.
		/// </summary>
		private int GetExtendMax() {
			UserItemHolder user_item_holder = Singleton<UserItemHolder>.GetInstance();
			int user_token_num = user_item_holder.GetItemNum(((int)StdItem.ITEM.TOKEN).ToString());

			int cost = 0;
			
			List<Dictionary<string, int>> extend_array = GetExtendDataArray();
			for (int n = 0; n < extend_array.Count; n++) {
				if (_init_extend >= extend_array[n]["extend"])
				{
					continue;
				}

				// Example, rows (10,5), (20,5), (30,10), start 10, 12 tokens: row 10 is skipped,
				// row 20 makes the cost 5, row 30 makes it 15 > 12, so 20 is returned.
				cost += extend_array[n]["token"];
				if (cost > user_token_num) {
					return n > 0 ? extend_array[n - 1]["extend"] : _init_extend;
				}
			}

			// Reached when every row above the start is affordable, returning the top row's
			// extend.
			return extend_array[extend_array.Count - 1]["extend"];
		}

		private int GetExtendLimit() {
			// Stays -1 when the table is empty.
			int max = -1;
			
			List<Dictionary<string, int>> extend_array = GetExtendDataArray();
			for (int n = 0; n < extend_array.Count; n++) {
				if (extend_array[n]["extend"] > max) {
					max = extend_array[n]["extend"];
				}
			}

			return max;
		}

		private int GetExtendNext(int a_extend) {
			UserItemHolder user_item_holder = Singleton<UserItemHolder>.GetInstance();
			int user_token_num = user_item_holder.GetItemNum(((int)StdItem.ITEM.TOKEN).ToString());

			List<Dictionary<string, int>> extend_array = GetExtendDataArray();
			for (int n = 0; n < extend_array.Count; n++) {
				// Finds the first row above a_extend; only that single step's token count is
				// checked here, and UpdateExtend's clamp to GetExtendMax enforces the running
				// total.
				if(a_extend >= extend_array[n]["extend"])
				{
					continue;
				}
				
				if (extend_array[n]["token"] > user_token_num) {
					return a_extend;
				} else {
					return extend_array[n]["extend"];
				}
			}

			return extend_array[extend_array.Count - 1]["extend"];
		}

		private int GetExtendBack(int a_extend) {
			List<Dictionary<string, int>> extend_array = GetExtendDataArray();
			// Scans from the top row down to index 1 for the largest extend below a_extend,
			// falling back to _init_extend; with rows 10, 20, 30, from 30 it returns 20, and from
			// 20 it falls back.
			for (int n = extend_array.Count - 1; n> 0; n--) {
				if(a_extend <= extend_array[n]["extend"])
				{
					continue;
				}
				return extend_array[n]["extend"];
			}
			return _init_extend;
		}

		private List<Dictionary<string, int>> GetExtendDataArray() {
			// Built once and kept for the component's life; later changes to the cached data
			// aren't picked up.
			if (_extend_data == null) {
				_extend_data = new List<Dictionary<string, int>>();
				
				DataCache data_cache = Singleton<DataCache>.GetInstance();
				// Fields are read through ToString and int.Parse, so a record whose extend or
				// token does not print as an integer throws FormatException.
				Dictionary<string, object> extend_data_array = (Dictionary<string, object>)(data_cache.getData("training_menu_extend_data"));

				foreach (Dictionary<string, object> v in extend_data_array.Values) {
					Dictionary<string, int> data = new Dictionary<string, int>();
					data.Add("extend", int.Parse(((Dictionary<string, object>)v)["extend"].ToString()));
					data.Add("token", int.Parse(((Dictionary<string, object>)v)["token"].ToString()));
					_extend_data.Add(data);
				}
				// Ascending order by extend is what lets GetExtendCost stop at the first row above
				// the target and the stepping methods take the nearest row.
				_extend_data.Sort(delegate(Dictionary<string, int> a, Dictionary<string, int> b) {
					return a["extend"] - b["extend"];
				});
			}

			return _extend_data;
		}

		private Dictionary<string, int> GetExtendData(int a_extend) {
			List<Dictionary<string, int>> extend_array = GetExtendDataArray();
			for (int n = 0; n < _extend_data.Count; n++) {
				if (_extend_data[n]["extend"] == a_extend) {
					return _extend_data[n];
				}
			}

			return null;
		}

		/// <summary>
		/// Sums the tokens of rows with start &lt; extend &lt;= target; with rows (10,5), (20,5),
		/// (30,10), start 10 and target 30 the cost is 5 + 10 = 15, and equal start and target cost
		/// 0.
		/// </summary>
		private int GetExtendCost(int a_start_extend, int a_extend) {
			int cost = 0;

			List<Dictionary<string, int>> extend_array = GetExtendDataArray();
			for (int n = 0; n < _extend_data.Count; n++) {
				if (a_start_extend >= extend_array[n]["extend"])
				{
					continue;
				}

				if (a_extend < extend_array[n]["extend"])
				{
					break;
				}
				
				cost += extend_array[n]["token"];
			}

			return cost;
		}
		#endregion
	
		#region FUNCTION
		public bool IsExtendMax() {
			GameLib.TrainingData training_data = GameLib.GameMgr.GetInstance().GetTrainingData();
			// Compares the stored extend with GetExtendMax, which counts from _init_extend as set
			// by the last Init or Open.
			int ext = training_data._extend;
			int extend_max = GetExtendMax();
			return ext >= extend_max;
		}
		
		public void ExeExtend() {
			GameLib.GameMgr mgr = GameLib.GameMgr.GetInstance();
			// The indicator started here is closed at the end of ExeExtendCoroutine.
			mgr.StartIndicatorPanel(0.5f);
			
			StartCoroutine(ExeExtendCoroutine());
		}
		
		private IEnumerator ExeExtendCoroutine() {
			_http_loader.Startup();
			
			Dictionary<string, object> data = new Dictionary<string, object>();
			
			data.Add("extend", _extend);
			
			_http_loader.AddRequest("exe_chara_training_extend", Common.GetWebServerURL("web/chara/exe_chara_training_extend.php"), data, HttpRequest2.SIMPLE_MODE.NONE, true);
			_http_loader.StartRequest();
			// Polls once per frame until every queued request reports complete.
			while (!_http_loader.IsCmpAll()) {
				yield return 0;
			}
			
			GameLib.TrainingData training_data = GameLib.GameMgr.GetInstance().GetTrainingData();
			// After the wait the local training data takes the requested value, and the parent
			// screen refreshes from it.
			training_data._extend = _extend;
			
			_parent.UpdateData();
			
			GameLib.GameMgr mgr = GameLib.GameMgr.GetInstance();
			mgr.EndIndicatorPanel();
			
			// The dialog closes only when the effect animation reports that it has finished.
			Play(delegate() {
				Off();
			});
		}
		#endregion

		#region INTERFACE_CALLBACK
		#endregion
	
		#region Unity_Function
		private void Awake() {
			base.Awake();
		}
		
		private void Start() {
			base.Start();
		}
		
		private void Update() {
			base.Update();
		}
		#endregion
	
		#region DEBUG
		#endregion
	}
}
