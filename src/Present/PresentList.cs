/*
 * Shows one category of presents (general or administration, fixed by _type) in a recycling scroll
 * list and passes user actions on to the scene's PresentManager. The manager calls Init. Init
 * pulls that category's list from the manager, pushes it into the ScrollControlList and sorts it
 * by present time. The sort buttons re-sort the shown data in place. Receiving goes through the
 * manager, which then calls ExeDisappearId to drop the received entries. _dispPresentData is what
 * is shown and what "receive all" sends. _presentList keeps an unfiltered copy that the manager
 * reads to describe what was received.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Present
{
	public class PresentList : MonoBehaviour
	{
		[SerializeField]
		private StdPresent.PRESENT_TYPE _type;

		[SerializeField]
		private ButtonAction _change_btn;

		[SerializeField]
		private ButtonAction _all_get_btn;

		[SerializeField]
		private ButtonAction _sort_asc;

		[SerializeField]
		private ButtonAction _sort_desc;

		[SerializeField]
        private GameObject _obj_list_parent;

		[SerializeField]
		private TextUnit[] _text_present_num;

		[SerializeField]
		private ScrollControlList _scroll_list;

		private List<PresentIcon> _present = new List<PresentIcon>();

		/// <summary>
		/// Entries currently shown, in sorted order. At first this is the same list object the
		/// manager returned, so sorting also reorders the manager's list. That lasts until
		/// ExeDisappearId replaces it with a filtered copy.
		/// </summary>
		private List<PresentManager.PresentData> _dispPresentData = new List<PresentManager.PresentData>();

		/// <summary>
		/// Copy taken in CreatePresentList and never filtered, so the manager can still find the
		/// details of received entries here after they are removed from the display.
		/// </summary>
		private List<PresentManager.PresentData> _presentList = new List<PresentManager.PresentData>();

		/// <summary>
		/// True means newest first. Start sets it to true, so the first sort is descending, and
		/// UpdateShowList reapplies whichever order was chosen last.
		/// </summary>
		private bool _sort_desc_flg;

        #region Mono

		private void Awake()
		{
		}
		
		private void Start()
		{
			this._change_btn.SetDecisionState(ButtonAction.State.NONE);
			this._all_get_btn.SetDecisionState(ButtonAction.State.NONE);
			this._sort_asc.SetDecisionState(ButtonAction.State.NONE);
			this._sort_desc.SetDecisionState(ButtonAction.State.NONE);

			// Asks the manager to scroll to the other category: a general list requests
			// administration, and any other type requests general.
			this._change_btn.SetActionFunction(delegate
			{
				// 反転させる.
				if(this._type == StdPresent.PRESENT_TYPE.GENERAL)
				{
					((PresentManager)CommonManager.Instance).ExeChangePresentType(StdPresent.PRESENT_TYPE.ADMINISTRATION);
				}
				else
				{
					((PresentManager)CommonManager.Instance).ExeChangePresentType(StdPresent.PRESENT_TYPE.GENERAL);
				}
			});

			this._sort_desc_flg = true;

			// Both sort buttons re-sort the current display data and then move the scroll list
			// back with ResetScroll.
			this._sort_asc.SetActionFunction(delegate
			{
				this.ExeSort(true);
				this.ShowList();
				this.ResetScroll();
			});

			this._sort_desc.SetActionFunction(delegate
			{
				this.ExeSort(false);
				this.ShowList();
				this.ResetScroll();
			});

			// Sends the man ids of every displayed entry, not only the rows visible on screen; the
			// manager returns at once when this list is empty.
			this._all_get_btn.SetActionFunction(delegate
			{
				List<long> ids =  GetPresentID();
				((PresentManager)CommonManager.Instance).ExeGetPresent(ids, this._type);
				this.ResetScroll();
			});

            // スクロールリスト
            UnityEngine.GameObject prefabIcon = GameObject.Instantiate(Resources.Load("Prefabs/Present/Set2")) as GameObject;
            // The loaded prefab is kept inactive and handed to the scroll list as the template for
            // its row objects.
            prefabIcon.SetActive(false);

            ScrollControlList scroll = _obj_list_parent.GetComponent<ScrollControlList>();
            scroll.SetNum(0);
            scroll.SetUseBaseObject( true );
            scroll.SetReverseOffset( 1 );
            // Both callbacks do the same work. The row's data object is cast back to PresentData,
            // and the row's PresentIcon is bound to it and to this list. _member gets the 1-based
            // row position, so index 0 becomes 1.
            scroll.CreateBaseObject( prefabIcon, 8
                ,   delegate( ScrollControlListObject a_self, object a_temp )
                {
                    GameObject objIcon = a_self.gameObject;
                    PresentIcon icon = objIcon.GetComponent<PresentIcon>();

                    PresentManager.PresentData data = (PresentManager.PresentData)a_temp;
                    icon.Init(data, this);

                    icon._member = a_self.index + 1;

                    icon.SetName(data._objectType, data._objectId, (int)data._num, data._extra);
                }
                ,   delegate( ScrollControlListObject a_self, object a_temp )
                {
                    GameObject objIcon = a_self.gameObject;
                    PresentIcon icon = objIcon.GetComponent<PresentIcon>();

                    PresentManager.PresentData data = (PresentManager.PresentData)a_temp;
                    icon.Init(data, this);

                    icon._member = a_self.index + 1;

                    icon.SetName(data._objectType, data._objectId, (int)data._num, data._extra);
                }
                );
		}
		
		// Update is called once per frame
		private void Update()
		{

		}

        #endregion

		public void Init()
		{
			// Reads whatever list the manager holds for _type at this moment, so the manager's
			// InitPresentList must have split the data before this runs.
			List<PresentManager.PresentData> list = ((PresentManager)CommonManager.Instance).GetPresentList(_type);
			CreatePresentList(list);
		}

		/// <summary>
		/// 表示するデータ作成
		/// </summary>
		/// <param name="src_list"></param>
		/// <returns></returns>
		private void CreatePresentList(List<PresentManager.PresentData> src_list)
		{
			// データの生成
            ScrollControlList scroll = _obj_list_parent.GetComponent<ScrollControlList>();

            Common.Log2("リスト作成");
            scroll.SetNum(0);

			// listBase holds the same entries typed as object, because SetBaseObjectList takes a
			// List<object>; listPresent becomes the unfiltered copy.
			List<object> listBase = new List<object>();
			List<PresentManager.PresentData> listPresent = new List<PresentManager.PresentData>();

			for (int i = 0; i < src_list.Count; i++ )
			{
				listBase.Add(src_list[i]);
				listPresent.Add(src_list[i]);
			}

			this._dispPresentData = src_list;
			this._presentList = listPresent;

			this.SetPresentNum(src_list.Count);

			// The empty-state object is optional. If the path finds nothing, nothing is toggled;
			// with zero presents it is shown.
			GameObject objIfEmptyList = Common.GetFindGameObj_formPath(gameObject, "List/IfEmptyList");

			if( objIfEmptyList != null )
			{
				// スクロールリストが空の時
				if( src_list.Count <= 0 )
				{
					objIfEmptyList.SetActive(true);
				}
				else
				{
					objIfEmptyList.SetActive(false);
				}
			}

            scroll.SetBaseObjectList(listBase);
            scroll.UpdatePos();
            scroll.UpdateBaseObject(true, true);
            // Sorts with the remembered order. Through ExeSort this pushes the data into the
            // scroll list a second time, so the rows end up in sorted order.
            UpdateShowList();


		}

		private void UpdatePresentList()
		{
			// Only rebuilds the scroll rows and the empty-state object from _dispPresentData.
			// Callers that change the number of entries also call SetPresentNum.
			ScrollControlList scroll = _obj_list_parent.GetComponent<ScrollControlList>();

			List<object> listBase = new List<object>();

			for (int i = 0; i < this._dispPresentData.Count; i++ )
			{
				listBase.Add(this._dispPresentData[i]);
			}

            scroll.SetBaseObjectList(listBase);
            scroll.UpdatePos();
            scroll.UpdateBaseObject(true, true);

            GameObject objIfEmptyList = Common.GetFindGameObj_formPath(this.gameObject, "List/IfEmptyList");

			if( objIfEmptyList != null )
			{
				// スクロールリストが空の時
				if( listBase.Count <= 0 )
				{
					objIfEmptyList.SetActive(true);
				}
				else
				{
					objIfEmptyList.SetActive(false);
				}
			}

            Common.Log2("リスト更新");
		}

		/// <summary>
		/// 並び替え
		/// </summary>
        public void ExeSort(bool a_desc_flg = true)
		{
			// Descending puts newer times first: when a is later than b, a - b is positive and a
			// sorts ahead. The difference is cut to whole seconds, so two times less than one
			// second apart count as equal and fall back to man id order. Afterwards the sort
			// button for the current order is left active, and the sorted data is pushed to the
			// scroll list.
			this._sort_desc_flg = a_desc_flg;

			if(a_desc_flg)
			{
				this._dispPresentData.Sort((PresentManager.PresentData a, PresentManager.PresentData b) =>
				                           {
					System.TimeSpan span = a._presentTime - b._presentTime;
					long presentTime = (long)span.TotalSeconds;
					if(presentTime > 0)
					{
						return -1;
					}
					else if(presentTime < 0)
					{
						return 1;
					}
					else
					{
						// Tied times are ordered by man id compared as text, not as numbers.
						// Descending compares "9" with "10" and puts "9" first, because the
						// character '9' is greater than '1'.
						return b._manId.ToString().CompareTo(a._manId.ToString());
					}
				});

				this._sort_asc.gameObject.SetActive(false);
				this._sort_desc.gameObject.SetActive(true);
			}
			else
			{
				// Mirror of the descending comparator: older times first, and ties by ascending
				// man id text.
				this._dispPresentData.Sort((PresentManager.PresentData a, PresentManager.PresentData b) =>
				{
					System.TimeSpan span = a._presentTime - b._presentTime;
					long presentTime = (long)span.TotalSeconds;
					if(presentTime > 0)
					{
						return 1;
					}
					else if(presentTime < 0)
					{
						return -1;
					}
					else
					{
						return a._manId.ToString().CompareTo(b._manId.ToString());
					}
				});

				this._sort_asc.gameObject.SetActive(true);
				this._sort_desc.gameObject.SetActive(false);
			}

			this.UpdatePresentList();
		}

        public void ShowList()
        {
        }

        public void UpdateShowList()
        {
            // ショーリストして、表示するオブジェクトを配置

            // ソート
            this.ExeSort(this._sort_desc_flg);

            this.ShowList();
        }

		public void SetNonPresent()
		{
			// Only the receive-all and sort buttons are marked invalid; the change button stays
			// usable.
			this._all_get_btn._invalid_flg = true;
			this._sort_asc._invalid_flg = true;
			this._sort_desc._invalid_flg = true;
		}

		public StdPresent.PRESENT_TYPE GetPresentType()
		{
			return this._type;
		}

		public bool GetSortType()
		{
			return this._sort_desc_flg;
		}

		public void ExeDisappearId(long[] a_man_ids)
		{
			// Called by the manager after a receive. Filtering keeps the existing order, so no
			// re-sort is needed; the counter, the buttons and the scroll rows are then refreshed.
			ScrollControlList scroll = _obj_list_parent.GetComponent<ScrollControlList>();

			this._dispPresentData = this.GetListPresentList(this._dispPresentData, a_man_ids);

            Common.Log2("リスト作成");

            scroll.SetNum(0);
			this.SetPresentNum(this._dispPresentData.Count);

            this.UpdatePresentList();
		}

		/// <summary>
		/// 指定したID群以外のリストを返す
		/// </summary>
		/// <param name="argList"></param>
		/// <param name="a_man_ids"></param>
		/// <returns></returns>
		private List<PresentManager.PresentData> GetListPresentList(List<PresentManager.PresentData> argList, long[] a_man_ids)
		{
			// Builds a new list and leaves argList unchanged; an empty a_man_ids copies every
			// entry. Example: entries with man ids 5, 6 and 7, filtered by [6], give 5 and 7.
			List<PresentManager.PresentData> list = null;

			list = new List<PresentManager.PresentData>();

			for (int i = 0; i < argList.Count; i++)
			{
				bool flg = false;

				for (int j = 0; j < a_man_ids.Length; j++)
				{
					int manId = argList[i]._manId;

					// プレゼントIDが指定されたIDの場合
					if (manId == a_man_ids[j])
					{
						flg = true;
						break;
					}
				}

				if (!flg)
				{
					list.Add(argList[i]);
				}
			}

			return list;
		}

		public void ResetScroll()
		{
            this._scroll_list.SetPosY_fromRate(0.0f);
		}

		public void SetPresentNum(int a_num)
		{
			// The counter text is written only for the general category.
			if(this._type == StdPresent.PRESENT_TYPE.GENERAL && this._text_present_num != null)
			{
				for (int i = 0; i < _text_present_num.Length; i++)
				{
					_text_present_num[i].SetText(string.Format("{0}", a_num));
				}
			}

			// Zero entries disables the receive-all and sort buttons; any other count enables them
			// again.
			if( a_num == 0 )
			{
				this.SetNonPresent();
			}
			else
			{
				this._all_get_btn._invalid_flg = false;
				this._sort_asc._invalid_flg = false;
				this._sort_desc._invalid_flg = false;
			}
		}

		public List<long> GetPresentID(bool a_enable_flg = true)
		{
			// Man ids of the displayed entries, in display order, widened to long.
			List<long> id = new List<long>();

			for (int j = 0; j < this._dispPresentData.Count; j++)
			{
				int id1 = this._dispPresentData[j]._manId;
				id.Add(id1);
			}
			
			return id;
		}

		/// <summary>
		/// プレゼントの情報を取得
		/// </summary>
		/// <returns></returns>
		internal List<PresentManager.PresentData> GetPresentData()
		{
			// Returns the unfiltered copy, not the display list. The manager reads it after
			// ExeDisappearId has already removed the received entries.
			return this._presentList;
		}

		/// <summary>
		/// スクロールバーを表示
		/// </summary>
		public void ShowScrollBar()
		{
            // Toggles the bar's parent object, so everything under that parent is shown with it.
            this._scroll_list.GetBar().gameObject.transform.parent.gameObject.SetActive(true);
		}

		/// <summary>
		/// スクロールバーを非表示
		/// </summary>
		public void HideScrollBar()
		{
			// The scroll position is reset before the bar is hidden.
			this.ResetScroll();
            this._scroll_list.GetBar().gameObject.transform.parent.gameObject.SetActive(false);
		}

		public ScrollControlList GetScrollList()
		{
			return this._scroll_list;
		}

	}
}
