/*
 * Builds and tracks up to four bench slots for the half-time edit screen. SetBenchMember must run
 * first: for each filled slot it binds the HarfTimeCharaUnit under the child "player_unitN". It
 * also appends parallel per-slot entries (unit object, two overlay objects, two flags, three
 * character records), so later calls can index everything by slot number. Each slot then has two
 * overlays: a reserved swap (_changeReserveObj, _changeFlgList, _changeCharaList) and a completed
 * swap (_changeObj, _changedFlgList, _changedCharaList). _charaList holds the character currently
 * on the bench. The list getters return the live lists, so callers share this component's state.
 */
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace Team
{
    public class HarfTimeBenchMember : MonoBehaviour
    {
        /// <summary>
        /// Number of bench slots. SetBenchMember hides _bench_member[i] for every unfilled index
        /// below this, so that list needs an entry for each such index.
        /// </summary>
        public const int BENCH_MAX = 4;
        
        [SerializeField]
        List<GameObject> _bench_chara_unit = null;
        [SerializeField]
        List<GameObject> _bench_member = null;
        [SerializeField]
        List<GameObject> _icon_condition = null;
        [SerializeField]
        List<TextUnit> _member_list = null;
        /// <summary>
        /// _changeObj and _changeReserveObj are appended to by SetBenchMember, one entry per built
        /// slot, and then indexed by slot number.
        /// </summary>
        [SerializeField]
        List<GameObject> _changeObj = null;
        [SerializeField]
        List<GameObject> _changeReserveObj = null;


        /// <summary>
        /// Per-slot flag for a reserved swap. SetMemberDetail sets it; ClearChangeMemberOne and
        /// ClearChangeMember clear it.
        /// </summary>
        private List<bool> _changeFlgList = new List<bool>();
        /// <summary>
        /// Per-slot flag for a completed swap. It is set only by SetChangeMemberOne with
        /// changed_flg true and is not cleared in this class.
        /// </summary>
        private List<bool> _changedFlgList = new List<bool>();
        /// <summary>
        /// Character currently sitting in each bench slot; SetBenchMemberOne replaces an entry.
        /// </summary>
        private List<StdChara.CharaDataEx> _charaList = new List<StdChara.CharaDataEx>();
        /// <summary>
        /// Swap candidate records per slot. They stay null until set. SetChangeMemberDetailIcon
        /// prefers them over the data passed in whenever they are non-null.
        /// </summary>
        private List<StdChara.CharaDataEx> _changedCharaList = new List<StdChara.CharaDataEx>();
        private List<StdChara.CharaDataEx> _changeCharaList = new List<StdChara.CharaDataEx>();
        private HarfTimeEditManager _root;
        /// <summary>
        /// Deck size given to SetBenchMember. It bounds the cursor loop in SetSelectCursorHarfTime
        /// and may exceed BENCH_MAX, in which case only the first four slots are built.
        /// </summary>
        private int _memberNum;

        public void SetBenchMember(HarfTimeEditManager root, List<StdChara.CharaDataEx> deck_data)
        {
            _root = root;
            _memberNum = deck_data.Count;

            // Example: with 2 deck entries, slots 0 and 1 are built and slots 2 and 3 have their
            // _bench_member object hidden.
            for (int i = 0; i < BENCH_MAX; i++)
            {
                if (_memberNum <= i)
                {
                    _bench_member[i].SetActive(false);
                }
                else
                {
                    // Child names are 1-based, so slot 0 looks for "player_unit1". The unit and
                    // both overlays are found by name; a renamed prefab child makes .gameObject
                    // throw on the null result.
                    GameObject member_trans = this.transform.FindChild("player_unit" + (i + 1)).gameObject;
                    GameObject chara_trans = member_trans.transform.FindChild("HarfTimeCharaUnit").gameObject;
                    HarfTimeCharaUnit chara_obj = chara_trans.GetComponent<HarfTimeCharaUnit>();

                    GameObject chara_changed = member_trans.transform.FindChild("_case_changed").gameObject;
                    GameObject chara_change_reserve = member_trans.transform.FindChild("_case_change_reserve").gameObject;

                    // All per-slot lists are appended in this same step, so list index equals slot
                    // index only when they are empty on entry and filled slots come first.
                    _changeObj.Add(chara_changed.gameObject);
                    _changeReserveObj.Add(chara_change_reserve.gameObject);

                    StdChara.CharaDataEx member_data = deck_data[i];

                    // isBench true makes the unit a bench entry, so its formation marker logic is
                    // skipped; 50 is passed as its sorting order.
                    chara_obj.Init(_root, member_data, "Default", "front", 50, i, true);
                    _bench_chara_unit.Add(chara_obj.gameObject);

                    _changeFlgList.Add(false);
                    _changedFlgList.Add(false);

                    _charaList.Add(member_data);
                    // Swap records start null and both flags start false for every built slot.
                    _changedCharaList.Add(null);
                    _changeCharaList.Add(null);
                }
            }
        }

        // ベンチメンバーを一つだけセット
        public void SetBenchMemberOne(StdChara.CharaDataEx chara_data, int deck_num)
        {
            // Uses the same 1-based child lookup as SetBenchMember. deck_num must be a slot that
            // SetBenchMember built, or the _charaList write goes out of range.
            GameObject member_trans = this.transform.FindChild("player_unit" + (deck_num + 1)).gameObject;
            GameObject chara_trans = member_trans.transform.FindChild("HarfTimeCharaUnit").gameObject;
            HarfTimeCharaUnit chara_obj = chara_trans.GetComponent<HarfTimeCharaUnit>();

            chara_obj.Init(_root, chara_data, "Default", "front", 50, deck_num, true);
            _charaList[deck_num] = chara_data;
        }

        // 交代枠のメンバーを一つだけセット
        public void SetChangeMemberOne(StdChara.CharaDataEx chara_data, int deck_num, bool changed_flg = false)
        {
            // changed_flg selects the overlay. True fills the completed-swap overlay and records
            // its flag and character. False only shows and draws the reserve overlay, leaving flag
            // and record to the caller (SetMemberDetail sets them).
            if (changed_flg)
            {
                _changeObj[deck_num].SetActive(true);
                GameObject chara_trans = _changeObj[deck_num].transform.FindChild("HarfTimeCharaUnit").gameObject;
                HarfTimeCharaUnit chara_obj = chara_trans.GetComponent<HarfTimeCharaUnit>();

                chara_obj.Init(_root, chara_data, "Default", "front", 50, deck_num, true);

                _changedFlgList[deck_num] = true;
                _changedCharaList[deck_num] = chara_data;
            }
            else
            {
                _changeReserveObj[deck_num].SetActive(true);
                GameObject chara_trans = _changeReserveObj[deck_num].transform.FindChild("HarfTimeCharaUnit").gameObject;
                HarfTimeCharaUnit chara_obj = chara_trans.GetComponent<HarfTimeCharaUnit>();

                chara_obj.Init(_root, chara_data, "Default", "front", 50, deck_num, true);
            }
        }

        // ベンチメンバーの選手詳細情報を表示する
        public void SetMemberDetail(StdChara.CharaDataEx chara_data, int deck_num, bool changed_flg = false)
        {
            // 交代枠にセット
            SetChangeMemberOne(chara_data, deck_num, changed_flg);

            // ベンチメンバーの交代カーソルを消す
            GameObject chara = _bench_chara_unit[deck_num];
            HarfTimeCharaUnit chara_data2 = chara.GetComponent<HarfTimeCharaUnit>();
            chara_data2.SetCircle(false);

            // 交代枠のフラグをたてる
            _changeFlgList[deck_num] = true;
            // The record stored here is what SetChangeMemberDetailIcon later draws in the reserve
            // overlay.
            _changeCharaList[deck_num] = chara_data;
        }

        // ベンチメンバーにカーソルをだす
        public void SetSelectCircle(int deck_num, bool flg)
        {
            GameObject chara = _bench_chara_unit[deck_num];
            HarfTimeCharaUnit chara_data = chara.GetComponent<HarfTimeCharaUnit>();
            chara_data.SetCircle(flg);
        }

        // 交代枠を一つクリアする
        public void ClearChangeMemberOne(int deck_num)
        {
            // Only the reserve overlay and its flag are reset; _changeCharaList keeps its record
            // and the completed-swap state stays as it is.
            _changeReserveObj[deck_num].SetActive(false);
            _changeFlgList[deck_num] = false;
        }

        // 交代枠をすべてクリアする
        public void ClearChangeMember()
        {
            // The reserve object count equals the number of slots SetBenchMember built, so every
            // built slot is cleared.
            for (int i = 0; i < _changeReserveObj.Count; i++)
            {
                _changeReserveObj[i].SetActive(false);
                _changeFlgList[i] = false;
            }
        }

        // 差し替えフラグリストを返す
        public bool GetChangedFlgListOne(int deck_num)
        {
            return _changedFlgList[deck_num];
        }

        // 差し替えフラグリストを返す
        public List<bool> GetChangedFlgList()
        {
            // Returns the live list; a caller changing it changes this component's flags directly.
            return _changedFlgList;
        }

        // 交代枠フラグリストを返す
        public bool GetChangeFlgListOne(int deck_num)
        {
            return _changeFlgList[deck_num];
        }

        // 交代枠フラグリストを返す
        public List<bool> GetChangeFlgList()
        {
            return _changeFlgList;
        }

        // ベンチメンバーのデータリストを返す
        public StdChara.CharaDataEx GetCharaDataListOne(int deck_num)
        {
            return _charaList[deck_num];
        }

        // ベンチメンバーのデータリストを返す
        public List<StdChara.CharaDataEx> GetCharaDataList()
        {
            // Returns the live list, as GetChangedFlgList and GetChangeFlgList do.
            return _charaList;
        }

        // 選択時のカーソル設定
        public void SetSelectCursorHarfTime(int num)
        {
            // Only built slots are visited. A num outside 0.._memberNum-1 (for example -1) turns
            // every bench cursor off.
            for (int i = 0; i < _memberNum; i++)
            {
                GameObject chara = _bench_chara_unit[i];
                HarfTimeCharaUnit chara_data = chara.GetComponent<HarfTimeCharaUnit>();
                
                if (num == i)
                {
                    chara_data.SetCursor(true);
                }
                else
                {
                    chara_data.SetCursor(false);
                }
            }
        }

        /// <summary>
        /// Redraws only the bench unit's icon and stamina for the given character; it does not
        /// touch _charaList.
        /// </summary>
        public void SetMemberDetailIcon(StdChara.CharaDataEx chara_data, int deck_num)
        {
            HarfTimeCharaUnit chara = _bench_chara_unit[deck_num].GetComponent<HarfTimeCharaUnit>();
            chara.UpdateIcon(chara_data);
        }

        /// <summary>
        /// Refreshes one slot's icons. A completed swap takes priority over a reserved one, and
        /// each overlay draws its stored record when present, falling back to chara_data. The bench
        /// unit itself is then redrawn from _charaList, not from chara_data, whenever that slot
        /// holds a character.
        /// </summary>
        public void SetChangeMemberDetailIcon(StdChara.CharaDataEx chara_data, int deck_num)
        {
            bool flg = GetChangeFlgListOne(deck_num);
            bool flg2 = GetChangedFlgListOne(deck_num);
            
            if (flg2)
            {
                if (_changeObj[deck_num] != null)
                {
                    StdChara.CharaDataEx change_data = chara_data;
                    if (_changedCharaList[deck_num] != null)
                    {
                        change_data = _changedCharaList[deck_num];
                    }
                    GameObject chara_trans = _changeObj[deck_num].transform.FindChild("HarfTimeCharaUnit").gameObject;
                    HarfTimeCharaUnit chara_obj = chara_trans.GetComponent<HarfTimeCharaUnit>();
                    chara_obj.UpdateIcon(change_data);
                }
            }
            else if(flg)
            {
                if (_changeReserveObj[deck_num] != null)
                {
                    StdChara.CharaDataEx change_data = chara_data;
                    if (_changeCharaList[deck_num] != null)
                    {
                        change_data = _changeCharaList[deck_num];
                    }
                    GameObject chara_trans = _changeReserveObj[deck_num].transform.FindChild("HarfTimeCharaUnit").gameObject;
                    HarfTimeCharaUnit chara_obj = chara_trans.GetComponent<HarfTimeCharaUnit>();
                    chara_obj.UpdateIcon(change_data);
                }
            }
            // Runs whatever the flags are, so the bench icon is refreshed even with no swap
            // pending.
            if (_charaList[deck_num] != null)
            {
                SetMemberDetailIcon(_charaList[deck_num], deck_num);
            }
        }

        // ポジション設定
        public void SetAffiliationPosition(int deck_num, int affiliation_pos, int affiliation_pos_index)
        {
            // Passes the position to the slot's unit, which also writes it into that unit's
            // character record when it has one.
            HarfTimeCharaUnit chara = _bench_chara_unit[deck_num].GetComponent<HarfTimeCharaUnit>();
            chara.SetAffiliationPosition(affiliation_pos, affiliation_pos_index);
        }

        void Start()
        {
        }

        
        void Update()
        {

        }
    }
}
