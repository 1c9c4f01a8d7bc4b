/*
 * Manages the skill-equip panel: a scrolling list of skill items the user owns, sorted and
 * filtered, where each row can open the equip confirm or the sell confirm. Init prepares the
 * status info, its slot colours and the equip dialog. UpdateData then refreshes the status,
 * selects the slot being edited, which Update makes blink, and either loads the list for the first
 * time through a coroutine or adds newly owned items and sorts again. Rows are cached in
 * _list_data by item id and reused on every sort. ExeSortFilter is also the callback used by the
 * sort dialog. SetSkillManId must be called before UpdateData.
 */
using UnityEngine;
using System.Collections;
using GameLib;
using System.Collections.Generic;
using LitJson;

namespace Chara
{

    public class CharaSkillEquip : MonoBehaviour
    {
        //--------------------------------------------------------
        #region [SerializeField]

        [SerializeField]
        private CharaStatusInfo _status_info;

        [SerializeField]
        private ScrollControlList _list;

        //	スクロール用にParentに出力したスクリプト※しか対応していません
        [SerializeField]
        private ScrollControlListCamera _list_camera;

        //　ソートボタン
        [SerializeField]
        private ButtonAction _button_sort;

        #endregion //[SerializeField]
        //------------------------------------------------

        //	ソート条件
        private SkillItemSort.SORT _sort = SkillItemSort.SORT.TYPE_ASC;

        private int _man_id;
        /// <summary>
        /// The skill slot being edited; while it is -1 and nothing has been loaded, UpdateData does
        /// not fetch the list.
        /// </summary>
        private int _skill_man_id;

        private CharaSkill _parent;

        //アイテムリスト
        private Dictionary<int, ItemManager.ItemData> _item_list;
        //描画部
        private Dictionary<int, CharaSkillEquipUnit> _list_data;

        /// <summary>
        /// Starts at the enum's default value until the sort dialog passes a new filter through
        /// ExeSortFilter.
        /// </summary>
        private SkillItemSort.FILTER _filter;

        /// <summary>
        /// Null until the first load, so UpdateData uses it to tell a first load from a refresh.
        /// </summary>
        private List<SkillData> _content_list;

        //------------------------------------------------
        private ConfirmCharaSkillEquip _confirm_equip;
        /// <summary>
        /// The status slot that matches _skill_man_id; Update blinks it.
        /// </summary>
        private CharaStatusInfoSkillUnit _skill_unit;

        /// <summary>
        /// Created once, in the first GetDataCoroutine run, and opened by the sort button.
        /// </summary>
        private ConfirmSkillItemSort _confirm_sort;

        private HttpLoader _http_loader = new HttpLoader();
        //-----------------------------------------------------

        #region [public]

        //	初期化
        public void Init(CharaSkill a_parent, int a_man_id)
        {
            _man_id = a_man_id;
            _parent = a_parent;

            StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);

            _status_info.SetParam(chara_data, 1);

            CharaStatusInfoSkillUnit[] skill_info = _status_info.skill_slot;

            // Each slot gets a ColorSetter reset to white so Update can tint the selected slot
            // later.
            for (int i = 0; i < skill_info.Length; ++i)
            {
                ColorSetter color = skill_info[i].gameObject.Add_OR_GetComponent<ColorSetter>();
                color.Init(true, true);
                color.SetColor(Color.white);
            }

            // The equip dialog is instantiated on every Init call and given the CharaSkill parent.
            GameObject dialog_obj = Instantiate(Resources.Load("Prefabs/Confirm/DialogCharaSkillEquip")) as GameObject;
            _confirm_equip = dialog_obj.GetComponent<ConfirmCharaSkillEquip>();
            _confirm_equip.Init(_parent);

            // ソートボタン
            _button_sort.SetDecisionState(ButtonAction.State.NONE);
            _button_sort.SetActionFunction(() =>
            {
                _confirm_sort.On();
            });

            ScrollControlListBar bar = _list.GetBar();

            if (bar != null)
            {
                // The scroll bar starts hidden; ExeSortFilter rescales it after filling the list.
                bar.SetBarActive(false);
            }
        }

        //　更新
        public void UpdateData()
        {
            StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);

            _status_info.SetParam(chara_data, 1);

            CharaStatusInfoSkillUnit[] skill_info = _status_info.skill_slot;

            // Every slot is reset to white so only the current slot shows the blink.
            for (int i = 0; i < skill_info.Length; ++i)
            {
                ColorSetter color = skill_info[i].gameObject.Add_OR_GetComponent<ColorSetter>();
                color.SetColor(Color.white);
            }

            _skill_unit = _status_info.GetSkillUnit_fromManId(_skill_man_id);

            // The first refresh with a real slot loads everything through the coroutine. Later
            // refreshes only add items that are newly owned and not yet listed. Items whose count
            // fell to 0 stay in _item_list and are hidden by ExeSortFilter's count check.
            if (_content_list == null && _skill_man_id != -1)
            {
                GetData();
            }
            else if (_content_list != null)
            {
                //アイテムリスト
                List<ItemManager.ItemData> item_list = ItemManager.GetItemData_fromCategory(new ItemManager.CATEGORY[] { ItemManager.CATEGORY.CHARA_SKILL });

                foreach (ItemManager.ItemData data in item_list)
                {
                    if (_item_list.ContainsKey(data._item_id))
                    {
                        continue;
                    }

                    if (Singleton<UserItemHolder>.GetInstance().GetItemNum(data._item_id.ToString()) <= 0)
                    {
                        continue;
                    }

                    _item_list.Add(data._item_id, data);
                }

                // The list scrolls back to the top before re-sorting; ExeSortFilter does the same
                // at its end.
                _list.SetPosY_fromRate(0);

                //データ取得したらいきなり空整頓リスト呼び出し
                int[] sort_result = SkillItemSort.SortData(_sort, _filter, new List<int>(_item_list.Keys));
                ExeSortFilter(_sort, _filter, sort_result);
            }

        }

        //　データ取得
        public void GetData()
        {
            // The coroutine runs on the game manager's system MonoBehaviour, so its lifetime is
            // tied to that object rather than to this panel.
            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetDataCoroutine());
        }

        private IEnumerator GetDataCoroutine()
        {
            // Item and skill data are read only after the "CharaSkill" assets have finished
            // loading.
            while (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaSkill"))
            {
                yield return 0;
            }

            // The map is rebuilt from scratch and keeps only items with a count above 0.
            _item_list = new Dictionary<int, ItemManager.ItemData>();
            //アイテムリスト
            List<ItemManager.ItemData> item_list = ItemManager.GetItemData_fromCategory(new ItemManager.CATEGORY[] { ItemManager.CATEGORY.CHARA_SKILL });

            foreach (ItemManager.ItemData data in item_list)
            {
                if (Singleton<UserItemHolder>.GetInstance().GetItemNum(data._item_id.ToString()) <= 0)
                {
                    continue;
                }

                _item_list.Add(data._item_id, data);
            }

            //ソートパネルの初期化
            if (_confirm_sort == null)
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/Confirm/DialogSkillSort")) as GameObject;
                _confirm_sort = obj.GetComponent<ConfirmSkillItemSort>();
                // The sort dialog receives the current sort and filter, ExeSortFilter as its apply
                // callback, and the item ids owned at this moment.
                _confirm_sort.Init(_sort, _filter, ExeSortFilter, new List<int>(_item_list.Keys));
            }

            _content_list = new List<SkillData>();

            // Clearing the count and the row cache means every owned item gets a fresh row below.
            _list.SetNum(0);
            _list_camera.SetTarget(_list);
            _list_data = new Dictionary<int, CharaSkillEquipUnit>();

            foreach (ItemManager.ItemData data in _item_list.Values)
            {
                //ソートに必要な情報を抜き出す
                SkillData skill_data = GameLib.GameMgr.GetInstance().GetSkillData(data._effect);

                GameObject obj = Instantiate(Resources.Load("Prefabs/Chara/CharaSkillEquipUnit")) as GameObject;
                _list.SetObjectParam(ref obj, _list.GetNum());
                CharaSkillEquipUnit content = obj.GetComponent<CharaSkillEquipUnit>();
                // Both callbacks read _skill_man_id at click time, so a later SetSkillManId is
                // respected. The row's mode decides which one the user reaches.
                content.Init(_man_id, data,
                    (a_self) =>
                    {
                        _confirm_equip.Open(_man_id, _skill_man_id, (ItemManager.ItemData)a_self._user_param_obj);
                    },
                    (a_self) =>
                    {
                        _parent.OpenBuyConfirm((int)a_self._user_param_obj);
                    });

                _list_data.Add(data._item_id, content);
                _content_list.Add(skill_data);
            }

            int[] sort_result = SkillItemSort.SortData(_sort, _filter, new List<int>(_item_list.Keys));
            ExeSortFilter(_sort, _filter, sort_result);
        }

        /// <summary>
        /// Stores the sort and filter for later refreshes, clears the list count, then walks the
        /// ids in sorted order. Missing rows are created, owned items are placed one after another
        /// with GetListPos and AddNum, and unowned ones are hidden. Every id in a_sort_result must
        /// be a key of _item_list.
        /// </summary>
        public void ExeSortFilter(SkillItemSort.SORT a_sort, SkillItemSort.FILTER a_filter, int[] a_sort_result)
        {
            _sort = a_sort;
            _filter = a_filter;
            _list.SetNum(0);

            //通常表示
            for (int i = 0; i < a_sort_result.Length; ++i)
            {
                //描画部がなければ作る
                ItemManager.ItemData data = _item_list[a_sort_result[i]];
                if (!_list_data.ContainsKey(a_sort_result[i]))
                {
                    //ソートに必要な情報を抜き出す
                    SkillData skill_data = GameLib.GameMgr.GetInstance().GetSkillData(data._effect);


                    GameObject obj = Instantiate(Resources.Load("Prefabs/Chara/CharaSkillEquipUnit")) as GameObject;
                    _list.SetObjectParam(ref obj, _list.GetNum());
                    CharaSkillEquipUnit content = obj.GetComponent<CharaSkillEquipUnit>();
                    content.Init(_man_id, data,
                        (a_self) =>
                        {
                            _confirm_equip.Open(_man_id, _skill_man_id, (ItemManager.ItemData)a_self._user_param_obj);
                        },
                        (a_self) =>
                        {
                            _parent.OpenBuyConfirm((int)a_self._user_param_obj);
                        });

                    _list_data.Add(data._item_id, content);
                    _content_list.Add(skill_data);
                }

                //所持数チェック
                if (Singleton<UserItemHolder>.GetInstance().GetItemNum(a_sort_result[i].ToString()) > 0)
                {
                    //親リストにアタッチ
                    _list_data[a_sort_result[i]].gameObject.SetActive(true);
                    // Positions come from the list's running layout, so the visible order follows
                    // a_sort_result exactly.
                    _list_data[a_sort_result[i]].gameObject.transform.localPosition = _list.GetListPos();
                    _list_data[a_sort_result[i]].UpdateData(data);
                    _list.AddNum(_list_data[a_sort_result[i]].gameObject);
                }
                else
                {
                    //非表示に
                    _list_data[a_sort_result[i]].gameObject.SetActive(false);
                }
            }

            //スクロールバー更新
            ScrollControlListBar bar = _list.GetBar();
            if (bar != null)
            {
                bar.SetScale();
            }

            //並び替え結果に包含されないアイテムの表示をOFF
            foreach (int key in _list_data.Keys)
            {
                if (System.Array.IndexOf(a_sort_result, key) == -1)
                {
                    _list_data[key].gameObject.SetActive(false);
                }
            }

            string type_str = string.Empty;
            // The sort button's label shows the current sort name from SORT_NAME.
            type_str += SkillItemSort.SORT_NAME[_sort];

            Common.SetFindTextVal(_button_sort.transform.parent.gameObject, "_dytext_sort_type", type_str);
            _button_sort.gameObject.transform.parent.gameObject.SetActive(true);
            _list.SetPosY_fromRate(0);
        }

        public void Update()
        {
            if (_skill_unit != null)
            {
                ColorSetter color = _skill_unit.GetComponent<ColorSetter>();

                if (color != null)
                {
                    // PingPong(Time.time * 6, 1) runs from 0 to 1 and back every 1/3 second, so
                    // the slot blinks between white and a translucent black.
                    color.SetColor(Color.Lerp(Color.white, new Color(0, 0, 0, 0.25f), Mathf.PingPong(Time.time * 6, 1)));
                }
            }
        }

        public void SetSkillManId(int a_skill_man_id)
        {
            _skill_man_id = a_skill_man_id;
        }

        public void SetMode(CharaSkill.MODE a_mode)
        {
            // Does nothing until the list has been built, which is the case during
            // CharaSkill.Init.
            if (_list_data == null)
            {
                return;
            }

            foreach (var data in _list_data.Keys)
            {
                _list_data[data].SetMode(a_mode);
            }

            // The empty-list message matches the mode: no equippable skills, or no sellable
            // skills.
            if (a_mode == CharaSkill.MODE.EQUIP)
            {
                Common.SetFindTextVal2(this.gameObject, "List/List/IfEmptyList/text_noItem", "「装備できるスキルがありません！」");
            }
            else
            {
                Common.SetFindTextVal2(this.gameObject, "List/List/IfEmptyList/text_noItem", "「売却できるスキルがありません！」");
            }
        }
        #endregion //[public]
    }

}	//namespace Chara
