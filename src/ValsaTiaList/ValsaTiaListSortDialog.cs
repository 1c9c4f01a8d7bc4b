/*
 * Runs a modal sort and filter dialog for a character list. Create instantiates it from a
 * Resources prefab, and Open wires its buttons, copies the current sort and filter, marks the
 * matching buttons and starts a coroutine that watches the dialog. Sort and filter buttons only
 * change the local _sort and _filter and refresh every button's look; the submit button hands both
 * to ValsaTiaListManager.SortCharaList and hides the dialog. When the dialog ends, EndFunc stops
 * the watcher and destroys the object if auto-destroy is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace ValsaTiaList
{
    public class ValsaTiaListSortDialog : MonoBehaviour
    {
        ConfirmBase _dialog;
        Coroutine _coroutine = null;
        bool _is_end = true;

        /// <summary>
        /// Set by Create, whose parameter defaults to true, while the field itself starts false.
        /// </summary>
        bool _is_auto_destroy = false;

        /// <summary>
        /// Every SortBtn and FilterBtn created by BtnInit, so one button's tap can update the look
        /// of all of them.
        /// </summary>
        List<SortBtn> _sort_list = new List<SortBtn>();
        List<FilterBtn> _filter_list = new List<FilterBtn>();

        ValsaTiaListManager.SORT _sort;
        ValsaTiaListManager.FILTER _filter;

        /// <summary>
        /// Loads and instantiates the prefab. With a parent, the object is attached through
        /// transform.parent, which in Unity keeps its world position; without one it stays at the
        /// scene root.
        /// </summary>
        public static ValsaTiaListSortDialog Create( GameObject parent_obj = null, bool is_auto_destroy = true)
        {
            GameObject obj = Instantiate(Resources.Load("Prefabs/ValsaTia_list/ValsaTiaListSortDialog")) as GameObject;
            ValsaTiaListSortDialog ret = obj.GetComponent<ValsaTiaListSortDialog>();
            if ( parent_obj != null)
            {
                obj.transform.parent = parent_obj.transform;
            }

            ret._is_auto_destroy = is_auto_destroy;

            return ret;
        }

        /// <summary>
        /// Polls each frame until the Dialog object is inactive, then calls EndFunc; this catches
        /// any way the dialog gets hidden, including the submit button's Off call.
        /// </summary>
        IEnumerator MainCoroutine()
        {
            while (true)
            {
                // 非表示になったことで、終了判定
                if (_dialog.gameObject.activeSelf == false)
                {
                    break;
                }

                yield return null;
            }

            // 終了処理
            EndFunc();

            yield return null;
        }

        /// <summary>
        /// Reached from the close button and from MainCoroutine; whichever runs first stops the
        /// watcher and clears _coroutine, so a later call skips StopCoroutine. Called from
        /// MainCoroutine, StopCoroutine ends that same coroutine. Without auto-destroy the object
        /// stays.
        /// </summary>
        void EndFunc()
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }

            if (_is_auto_destroy == true)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// BtnInit appends to _sort_list and _filter_list, so the lists hold one entry per button
        /// only when Open runs once per instance. The given sort and filter are copied, then every
        /// button's Select is called so the matching ones look selected.
        /// </summary>
        public void Open( ValsaTiaListManager  valsatia_list_manager , ValsaTiaListManager.SORT sort, ValsaTiaListManager.FILTER filter )
        {
            // Boxボタン初期化
            BtnInit(valsatia_list_manager);

            _sort = sort;
            _filter = filter;
            foreach (var sort_btn in _sort_list)
            {
                sort_btn.Select(_sort);
            }
            foreach (var filter_btn in _filter_list)
            {
                filter_btn.Select(_filter);
            }

            _coroutine = StartCoroutine(MainCoroutine());
        }


        void BtnInit( ValsaTiaListManager  valsatia_list_manager )
        {
            _dialog = Common.GetFindGameObj_formPath(gameObject, "Dialog").GetComponent<ConfirmBase>();
            // The close button goes straight to EndFunc without the submit's SortCharaList call,
            // so closing discards the choices made in the dialog.
            _dialog.SetFunctionCloseButton(EndFunc);

            ButtonAction button_sort = Common.GetFindGameObj_formPath(_dialog.gameObject, "Filter/btn_submit").GetComponent<ButtonAction>();
            button_sort.SetActionFunction(() =>
            {
                // Only here do the chosen sort and filter reach the manager.
                valsatia_list_manager.SortCharaList(_sort, _filter);
                _dialog.Off();
                return;
            }
            );

            // sort
            GameObject btn_sort_get = Common.GetFindGameObj_formPath(_dialog.gameObject, "Filter/sort/btn_get");
            SortBtn sort_new_btn = new SortBtn(btn_sort_get, ValsaTiaListManager.SORT.NEW_ASC , ValsaTiaListManager.SORT.NEW_DESC);
            _sort_list.Add(sort_new_btn);
            // Toggles between the two NEW orders. Example: from NEW_DESC a tap gives NEW_ASC,
            // while from NEW_ASC or any RELEASE value it gives NEW_DESC, so switching over from
            // the release button always starts descending.
            sort_new_btn._btn.SetActionFunction(() =>
            {
                if ( _sort  == ValsaTiaListManager.SORT.NEW_DESC )
                {
                    _sort = ValsaTiaListManager.SORT.NEW_ASC;
                }
                else
                {
                    _sort = ValsaTiaListManager.SORT.NEW_DESC;
                }

                foreach (var sort_btn in _sort_list )
                {
                    sort_btn.Select(_sort);
                }

                return;
            }
            );

            GameObject btn_sort_release = Common.GetFindGameObj_formPath(_dialog.gameObject, "Filter/sort/btn_release");
            SortBtn sort_chara_btn = new SortBtn(btn_sort_release, ValsaTiaListManager.SORT.RELEASE_ASC, ValsaTiaListManager.SORT.RELEASE_DESC);
            _sort_list.Add(sort_chara_btn);
            // Same toggle for the RELEASE pair: only RELEASE_DESC turns into RELEASE_ASC, and
            // anything else becomes RELEASE_DESC.
            sort_chara_btn._btn.SetActionFunction(() =>
            {
                if (_sort == ValsaTiaListManager.SORT.RELEASE_DESC)
                {
                    _sort = ValsaTiaListManager.SORT.RELEASE_ASC;
                }
                else
                {
                    _sort = ValsaTiaListManager.SORT.RELEASE_DESC;
                }

                foreach (var sort_btn in _sort_list)
                {
                    sort_btn.Select(_sort);
                }

                return;
            }
            );

            // フィルタ
            // 未解禁の人のみ
            GameObject btn_filter_un_release = Common.GetFindGameObj_formPath(_dialog.gameObject, "Filter/narrow/btn_notReleased");
            FilterBtn filter_un_release = new FilterBtn(btn_filter_un_release, ValsaTiaListManager.FILTER.UN_RELEASE);
            _filter_list.Add(filter_un_release);
            // The single filter button toggles between UN_RELEASE and ALL; with ALL active it
            // shows its normal look.
            filter_un_release._btn.SetActionFunction(() =>
            {
                if (_filter == ValsaTiaListManager.FILTER.UN_RELEASE)
                {
                    _filter = ValsaTiaListManager.FILTER.ALL;
                }
                else
                {
                    _filter = ValsaTiaListManager.FILTER.UN_RELEASE;
                }

                foreach (var filter_btn in _filter_list)
                {
                    filter_btn.Select(_filter);
                }

                return;
            }
            );
        }

        /// <summary>
        /// Drives one sort button's look; its dictionary maps the button's ascending and descending
        /// values to the up and down markers. asc and desc must differ, since Dictionary.Add throws
        /// on a duplicate key.
        /// </summary>
        private class SortBtn
        {
            public ButtonAction _btn = null;
            public GameObject _case_normal = null;
            public GameObject _case_selected = null;
            public GameObject _case_up = null;
            public GameObject _case_down = null;
            Dictionary<ValsaTiaListManager.SORT, GameObject> _case_up_down_dic = new Dictionary<ValsaTiaListManager.SORT, GameObject>();

            public SortBtn(GameObject sort_btn_obj , ValsaTiaListManager.SORT asc , ValsaTiaListManager.SORT desc)
            {
                _btn = sort_btn_obj.GetComponent<ButtonAction>();
                _case_normal = Common.GetFindGameObj_formPath(sort_btn_obj, "_case_normal");
                _case_selected = Common.GetFindGameObj_formPath(sort_btn_obj, "_case_selected");
                _case_up = Common.GetFindGameObj_formPath(sort_btn_obj, "_case_up");
                _case_down = Common.GetFindGameObj_formPath(sort_btn_obj, "_case_down");

                _case_up_down_dic.Add(asc, _case_up);
                _case_up_down_dic.Add(desc, _case_down);
            }

            /// <summary>
            /// Example: the NEW button given NEW_ASC shows its selected case and only the up
            /// marker; given RELEASE_DESC, a key it lacks, it returns to normal with both markers
            /// hidden.
            /// </summary>
            public void Select( ValsaTiaListManager.SORT sort )
            {
                bool is_up_down = _case_up_down_dic.ContainsKey(sort);

                if ( is_up_down == true)
                {
                    _case_normal.SetActive(false);
                    _case_selected.SetActive(true);

                    foreach (var case_up_down in _case_up_down_dic)
                    {
                        bool is_active = (sort == case_up_down.Key);
                        case_up_down.Value.SetActive(is_active);
                    }
                }
                else
                {
                    _case_normal.SetActive(true);
                    _case_selected.SetActive(false);
                    _case_up.SetActive(false);
                    _case_down.SetActive(false);
                }

            }

        }

        private class FilterBtn
        {
            public ButtonAction _btn = null;
            public GameObject _case_normal = null;
            public GameObject _case_selected = null;
            public ValsaTiaListManager.FILTER _filter;

            public FilterBtn(GameObject sort_btn_obj, ValsaTiaListManager.FILTER filter)
            {
                _filter = filter;

                _btn = sort_btn_obj.GetComponent<ButtonAction>();
                _case_normal = Common.GetFindGameObj_formPath(sort_btn_obj, "_case_normal");
                _case_selected = Common.GetFindGameObj_formPath(sort_btn_obj, "_case_selected");
            }

            /// <summary>
            /// Selected only when the given filter equals the one the button was built with;
            /// otherwise normal.
            /// </summary>
            public void Select(ValsaTiaListManager.FILTER filter)
            {
                bool is_up_down = _filter == filter;

                if (is_up_down == true)
                {
                    _case_normal.SetActive(false);
                    _case_selected.SetActive(true);
                }
                else
                {
                    _case_normal.SetActive(true);
                    _case_selected.SetActive(false);
                }

            }

        }



    }


}
