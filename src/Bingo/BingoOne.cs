/*
 * Drives one bingo card. It builds a BingoUnit under each numbered panel child and plays three
 * reward effects, each with a matching skip method: a ball stamping one unit, a line sweeping
 * across a finished row, column or diagonal, and a card-complete effect. Each effect coroutine
 * fills the shared _anim_unit_list queue. The CallInAnim callbacks then pop the front unit and
 * start that unit's own coroutine on this component, so the units animate one after another. Init
 * must run before any effect, and the sound fields stay null until SetSeAry runs. Only one effect
 * should run at a time, because each one clears the shared queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Bingo
{
	//ビンゴ１つにつき
	public class BingoOne : MonoBehaviour
	{
		/// <summary>
		/// Keys for the eight line effects. RewardAnimationCoroutine_Line casts the caller's line
		/// id straight to this type, so ids 0–7 must match these values: rows are 0–2, columns 3–5
		/// and diagonals 6–7.
		/// </summary>
		private enum LINE_ANIM_TYPE
		{
			UL_TO_UR = 0,
			CL_TO_CR = 1, //中段
			DL_TO_DR = 2,
			UL_TO_DL = 3,
			
			UC_TO_DC = 4,
			UR_TO_DR = 5, //右
			UL_TO_DR = 6, //左斜め下
			UR_TO_DL = 7, //右斜め下
		}
		//パネル開放アニメ
		private GameObject _panel_anim_obj;
		//ビンゴ完成アニメ
		private GameObject _comp_anim_obj;
		//ビンゴラインアニメ
		private Dictionary<LINE_ANIM_TYPE, GameObject> _line_anim_obj_dic = new Dictionary<LINE_ANIM_TYPE, GameObject>();
		//ビンゴユニット
		private List<BingoUnit> _bingo_unit_list;
		//アニメーション用ビンゴユニット
		private List<BingoUnit> _anim_unit_list = new List<BingoUnit>();
		//ビンゴデータ
		private BingoData _bingo_data;
		//アニメSE
		private string _anim_panel_se;
		/// <summary>
		/// Set only by SetSeAry. The panel-end and line-panel sounds are passed on to the units'
		/// coroutines. The panel, line and complete sounds are played here and are skipped when
		/// null or empty.
		/// </summary>
		private string _anim_panel_end_se;
		private string _anim_line_se;
		private string _anim_line_panel_se;
		private string _anim_comp_se;

		//スキップ時にTrue
		private bool _is_skip_anim = false;
		
	   	/// <summary>
	   	/// 初期化
	   	/// </summary>
	   	/// <param name="is_get_reward_after">
		/// false ビンゴ報酬情報
		/// true  ビンゴ情報(報酬受取後)
		/// </param>
		public void Init(BingoData bingo_data, bool is_get_reward_after)
		{
			// InitAnimObj returns early once the effect objects are found, so calling Init again
			// to refresh the card is allowed.
			InitAnimObj();
			_bingo_data = bingo_data;
			InitUnitList(bingo_data, is_get_reward_after);
		}
		//------------------------------------------------------------------
		//アニメーションオブジェクトの初期化
		//------------------------------------------------------------------
		public void InitAnimObj()
		{
			// _panel_anim_obj also serves as the already-done flag; without this return, a second
			// call would Add the same keys again and Dictionary.Add would throw.
			if(_panel_anim_obj != null)
				return;
			
			// Every effect object starts hidden; the coroutines show it and hide it again when its
			// animation ends.
			_panel_anim_obj = Common.GetFindGameObj_formPath(gameObject, "panel_open_ball_animation_base/ball");
			_panel_anim_obj.SetActive(false);
		
			_comp_anim_obj = Common.GetFindGameObj_formPath(gameObject, "complete_aniamtion_base/complete_animation");
			_comp_anim_obj.SetActive(false);
		
			GameObject line1_1 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_length_line_animation_base_right/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.UR_TO_DR, line1_1);
			line1_1.SetActive(false);
			
			GameObject line2_1 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_length_line_animation_base_center/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.UC_TO_DC, line2_1);
			line2_1.SetActive(false);
			GameObject line3_1 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_length_line_animation_base_left/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.UL_TO_DL, line3_1);
			line3_1.SetActive(false);
			
			GameObject line1_2 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_wide_line_animation_base_upper/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.UL_TO_UR, line1_2);
			line1_2.SetActive(false);
			GameObject line3_2 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_wide_line_animation_base_center/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.CL_TO_CR, line3_2);
			line3_2.SetActive(false);
			GameObject line5_2 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_wide_line_animation_base_under/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.DL_TO_DR, line5_2);
			line5_2.SetActive(false);

			// The two diagonal paths contain a space after "bingo_" and must match the hierarchy
			// names exactly as written.
			GameObject line1_3 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_ Slanting_line_animation_base_right/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.UR_TO_DL, line1_3);
			line1_3.SetActive(false);
			GameObject line3_3 = Common.GetFindGameObj_formPath(gameObject, "bingo_line_animation/bingo_ Slanting_line_animation_base_left/line");
			_line_anim_obj_dic.Add(LINE_ANIM_TYPE.UL_TO_DR, line3_3);
			line3_3.SetActive(false);
		}
		//------------------------------------------------------------------
		//ユニットリストの初期化
		//------------------------------------------------------------------
		void InitUnitList(BingoData bingo_data, bool is_get_reward_after)
		{
			// Units are built only on the first call; later calls reuse them and only re-run their
			// Init with the new data.
			if(_bingo_unit_list == null)
			{
			    _bingo_unit_list = new List<BingoUnit>();
			    GameObject bingo_unit_prefab = (GameObject)Resources.Load("Prefabs/Bingo/BingoUnit");
			    for (int i=0; i<bingo_data._unit_data_list.Count; ++i)
			    {
			        // Units go under children named panel1, panel2 and so on, and the first
			        // missing panel stops creation. For example, 9 panels with 12 unit data
			        // entries give 9 units.
			        GameObject tmp_parent = Common.GetFindGameObj_formPath(gameObject, "panel" + (i+1).ToString());
					if (tmp_parent == null)
					{
						break;
					}
			
			        GameObject tmp_obj = GameObject.Instantiate(bingo_unit_prefab);
			        tmp_obj.transform.parent = tmp_parent.transform;
					tmp_obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			        BingoUnit tmp_cls = tmp_obj.GetComponent<BingoUnit>();
			        _bingo_unit_list.Add(tmp_cls);
			    }
			}
			for (int i=0; i<bingo_data._unit_data_list.Count; ++i)
		    {
			    // Data entries beyond the unit count are ignored, and units beyond the data count
			    // keep their previous state.
			    if (i >= _bingo_unit_list.Count)
			    {
			        break;
			    }
			    _bingo_unit_list[i].Init(bingo_data._unit_data_list[i], is_get_reward_after);
			}
		}
		//------------------------------------------------------------------
		//ダイアログの設定
		//------------------------------------------------------------------
		public void SetOpenDialog(ConfirmBase confirm)
		{
			foreach(BingoUnit bingo_unit in _bingo_unit_list)
			{
					// The cast throws unless confirm is a BingoDetailDialog, and the unit list
					// must already exist, so Init comes first.
					bingo_unit.SetOpenDialog((BingoDetailDialog)confirm);
			}
		}
		
		public void SetSeAry(List<string> se_str_ary)
		{
			// A null or empty list selects the defaults, which play no sound at panel start or
			// line start. Any other list is read by index and needs at least five entries, in the
			// order panel, panel end, line, line panel, complete.
			if(se_str_ary == null || se_str_ary.Count == 0)
			{
				_anim_panel_se = string.Empty;
				_anim_panel_end_se = "se_0065";
			
				_anim_line_se = string.Empty;
				_anim_line_panel_se = "se_0067";
				_anim_comp_se = "se_0115";
			}
			else
			{
				_anim_panel_se = se_str_ary[0];
				_anim_panel_end_se = se_str_ary[1];
				
				_anim_line_se = se_str_ary[2];
				_anim_line_panel_se = se_str_ary[3];
				_anim_comp_se = se_str_ary[4];
			}
		}

		//------------------------------------------------------------------
		/// <summary>
		/// パネルアニメーションコルーチン実行
		/// </summary>
		/// <param name="unit_id">ビンゴのユニットID</param>
		//------------------------------------------------------------------
		public IEnumerator RewardAnimationCoroutine_Stamp(int unit_id)
		{
			_anim_unit_list.Clear();
			foreach(BingoUnit bingo_unit in _bingo_unit_list)
			{
				// Only the first unit with this id is queued. If none matches, the queue stays
				// empty and the next line throws.
				if(bingo_unit.GetUnitId() == unit_id)
				{
					_anim_unit_list.Add(bingo_unit);
					break;
				}
			}
			
			// Moves the ball over the unit in x and y but keeps the ball's own z.
			_panel_anim_obj.transform.position = new Vector3(_anim_unit_list[0].transform.position.x, _anim_unit_list[0].transform.position.y, _panel_anim_obj.transform.position.z);
			_panel_anim_obj.SetActive(true);
			if(_anim_panel_se != null && _anim_panel_se != string.Empty)
			{
				AudioManager.PlaySe(_anim_panel_se);
			}
			//アニメーション再生
			_panel_anim_obj.GetComponent<CallInAnimaton>().SetFunction(CallInAnimPanel);
			//アニメーション完了まで待つ
			Animator anim = _panel_anim_obj.GetComponent<Animator>();
			// Waits frame by frame until layer 0 has played once (normalized time 1) or the object
			// is deactivated, which SkipAnim_Stamp does to cut the wait short.
			while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && _panel_anim_obj.activeSelf)
			{
				yield return 0;
			}
			_panel_anim_obj.SetActive(false);
		}
		
	   	/// <summary>
	   	/// スキップ用
	   	/// </summary>
		public void SkipAnim_Stamp(List<BingoUnitData> unit_data_list)
		{
			_panel_anim_obj.SetActive(false);
			
			// Clearing the queue makes any later CallInAnimPanel call return without starting a
			// unit.
			_anim_unit_list.Clear();
			foreach(BingoUnit unit_cls in _bingo_unit_list)
			{
				foreach(BingoUnitData unit in unit_data_list)
				{
					if(unit_cls.GetUnitId() != unit._unit_id)
						continue;
					
					// Only units whose data is flagged new are set to their finished panel state.
					if(unit.IsNew())
					{
						unit_cls.SkipAnimPanel();
					}
				}
			}
		}

		//------------------------------------------------------------------
		/// <summary>
		/// ラインアニメーションコルーチン実行
		/// </summary>
		/// <param name="target_line_id">ビンゴになったライン</param>
		/// <param name="target_unit_id_list">ビンゴになったユニット（ラインに含まれてるユニット）</param>
		//------------------------------------------------------------------
		public IEnumerator RewardAnimationCoroutine_Line(int target_line_id, List<int> target_unit_id_list)
		{
			_anim_unit_list.Clear();
			foreach(BingoUnit bingo_unit in _bingo_unit_list)
			{
				// Queue order follows _bingo_unit_list, not target_unit_id_list, and an id listed
				// twice queues its unit twice.
				foreach(int target_unit_id in target_unit_id_list)
				{
					if(target_unit_id == bingo_unit.GetUnitId())
					{
						_anim_unit_list.Add(bingo_unit);
					}
				}
			}
			
			// A value outside 0–7 has no dictionary entry, and the indexer throws
			// KeyNotFoundException.
			GameObject line_anim_obj = _line_anim_obj_dic[(LINE_ANIM_TYPE)target_line_id];
			//アニメーション再生
			line_anim_obj.GetComponent<CallInAnimaton>().SetFunction(CallInAnimLine);
			// The callback is handed over before activation, so it is in place when the animation
			// starts; each call starts the next queued unit in order.
			line_anim_obj.SetActive(true);
			
			if(_anim_line_se != null && _anim_line_se != string.Empty)
			{
				AudioManager.PlaySe(_anim_line_se);
			}
			//アニメーション完了まで待つ
			Animator anim = line_anim_obj.GetComponent<Animator>();
			while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && line_anim_obj.activeSelf)
			{
				yield return 0;
			}
			line_anim_obj.SetActive(false);
		}
		
	   	/// <summary>
	   	/// スキップ用
	   	/// </summary>
		public void SkipAnim_Line()
		{
			// Hiding every line object also ends any running line wait loop; then every unit, not
			// only the queued ones, is set to its finished line state.
			foreach(KeyValuePair<LINE_ANIM_TYPE, GameObject> line_anim_obj in _line_anim_obj_dic)
			{
				line_anim_obj.Value.SetActive(false);
			}
			foreach(BingoUnit bingo_unit in _bingo_unit_list)
			{
				bingo_unit.SkipAnimLine();
			}
		}

		//------------------------------------------------------------------
		/// <summary>
		/// 完成アニメーションコルーチン実行
		/// </summary>
		//------------------------------------------------------------------
		public IEnumerator RewardAnimationCoroutine_Comp()
		{
			// Reset at each start, so a skip from an earlier run does not stop this one.
			_is_skip_anim = false;
			_anim_unit_list.Clear();
			// Every unit except the last gets CallInAnimComp, so each can start the next queued
			// unit; the last gets none, which ends the chain. With 9 units, units 0–7 get the
			// callback and all 9 are queued.
			for(int bingo_unit_cnt=0; bingo_unit_cnt<_bingo_unit_list.Count-1; ++bingo_unit_cnt)
			{
				_bingo_unit_list[bingo_unit_cnt].SetCallAnimFunc(CallInAnimComp);
				_anim_unit_list.Add(_bingo_unit_list[bingo_unit_cnt]);
			}
			// With an empty list, Count-1 is -1, so nothing is queued and the CallInAnimComp call
			// below just returns.
			if(_bingo_unit_list.Count-1 >= 0)
			{
				_anim_unit_list.Add(_bingo_unit_list[_bingo_unit_list.Count-1]);
			}

			CallInAnimComp();
			
			if(_is_skip_anim)
				yield break;
			
			// Fixed wait of 26 × 0.1 s, about 2.6 s, for the chain to run. The skip flag is
			// checked before each step, so SkipAnim_Comp ends the coroutine at its next resume.
			for(int bingo_unit_cnt=0; bingo_unit_cnt<26; ++bingo_unit_cnt)
			{
			    //アニメーション完了まで待つ
				if(_is_skip_anim)
					yield break;
				yield return new WaitForSeconds(0.1f);
			}
			if(_is_skip_anim)
				yield break;
			
			RewardAnimationCompLast();
			if(_anim_comp_se != null && _anim_comp_se != string.Empty)
			{
				AudioManager.PlaySe(_anim_comp_se);
			}	
			
			Animator anim = _comp_anim_obj.GetComponent<Animator>();
			// Waits until the complete animation has played once or SkipAnim_Comp has hidden the
			// object.
			while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && _comp_anim_obj.activeSelf)
			{
				yield return null;
			}
			if(_is_skip_anim)
				yield break;
			yield return new WaitForSeconds(1.0f);
			_comp_anim_obj.SetActive(false);
		}
		void RewardAnimationCompLast()
		{
		    //アニメーション再生
		    _comp_anim_obj.SetActive(true);
		}
		//------------------------------------------------------------------
	   	/// <summary>
	   	/// スキップ用
	   	/// </summary>
		public void SkipAnim_Comp()
		{
			// Setting the flag before hiding the object lets the waiting coroutine exit instead of
			// running its 1 s hold and hide.
			_is_skip_anim = true;
			_comp_anim_obj.SetActive(false);
			foreach(BingoUnit bingo_unit in _bingo_unit_list)
			{
				bingo_unit.SkipAnimLine();
			}
		}
		//------------------------------------------------------------------
		public void CallInAnimPanel()
		{
			// With an empty queue this returns, so a callback after a skip or after the last unit
			// does nothing.
			if(_anim_unit_list.Count <= 0)
			    return;
			
			//アニメーションを掛ける
			StartCoroutine(_anim_unit_list[0].RewardAnimationCoroutine(_anim_panel_end_se));
			
			// Removing the front after starting moves the queue on by one unit per call. The
			// unit's coroutine runs on this component, so it stops if this object is deactivated.
			_anim_unit_list.RemoveAt(0);
		}
		//------------------------------------------------------------------
		public void CallInAnimLine()
		{
			if(_anim_unit_list.Count <= 0)
			    return;
			
			//アニメーションを掛ける
			StartCoroutine(_anim_unit_list[0].RewardAnimationCoroutine_Line(_anim_line_panel_se));
			
			_anim_unit_list.RemoveAt(0);
		}
		//------------------------------------------------------------------
		public void CallInAnimComp()
		{
			if(_anim_unit_list.Count <= 0)
			    return;
			
			//アニメーションを掛ける
			StartCoroutine(_anim_unit_list[0].RewardAnimationCoroutine_Comp(_anim_line_panel_se));
			
			_anim_unit_list.RemoveAt(0);
		}
		
		public int GetPeriodId()
		{
			// Reads the data passed to Init; before Init, _bingo_data is null and this throws.
			return _bingo_data._period_id;
		}
		#region DEBUG
	   	/// <summary>
		/// 演出表示（デバッグ用）
		/// </summary>
		public void AnimAll()
		{
			// Debug only: makes sure the objects are found, then shows every effect object at
			// once, with no animation logic and nothing that hides them again.
			InitAnimObj();
			_panel_anim_obj.SetActive(true);
			foreach(KeyValuePair<LINE_ANIM_TYPE, GameObject> line_anim_obj in _line_anim_obj_dic)
			{
				line_anim_obj.Value.SetActive(true);
			}
			_comp_anim_obj.SetActive(true);
		}
		#endregion
	}
}
