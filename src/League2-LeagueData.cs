/*
 * Holds the league-mode data model: fixed-width league ids, team decks built from slot nodes,
 * league and division master records, scenario prologue entries, and reward entries parsed from
 * delimited strings. A deck is filled either from a Deck2.DeckData (members first, then bench) or
 * from a meta dictionary. Each node keeps a back-link to its deck so it can find its formation
 * position. Character details are attached afterwards through ResolveCharaDataEx_usingICharaGetter
 * or AddNode_fromCharaDataEx, and until then most node queries return a neutral value. A league
 * master record registers its divisions and sets each division's back-link, which division methods
 * such as IsEvent dereference without a null check.
 */
using GameLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public struct LeagueManIdStruct
{
    public LEAGUE_TYPE leauge_type;
    public int leauge_id;
    public int division_id;
    public int division_cnt;

    /// <summary>
    /// Reads the id as fixed-width digit groups: characters 0–1 are the type, 2–5 the league id,
    /// 6–7 the division id and 8–9 the division count. For example "0100230105" gives type 1,
    /// league 23, division 1 and count 5. The string needs at least ten characters, or Substring
    /// throws ArgumentOutOfRangeException, and each group must parse as an integer, or int.Parse
    /// throws FormatException.
    /// </summary>
    public void SetData_fromLeagueManId(string league_man_id)
    {
        leauge_type = (LEAGUE_TYPE)int.Parse(league_man_id.Substring(0, 2));
        leauge_id = int.Parse(league_man_id.Substring(2, 4));
        division_id = int.Parse(league_man_id.Substring(6, 2));
        division_cnt = int.Parse(league_man_id.Substring(8, 2));
    }
}
/// <summary>
/// One slot in a deck: its position (_deck_index), the character in it by man id, who owns that
/// character, and, once resolved, the character's full data.
/// </summary>
public class League2DeckNode
{
    public enum OWNER_ID_TYPE
    {
        USER = 0,
        RENTAL_USER,
        NPC,
        RENTAL_NPC
    }
    private const int RENTAL_USER_ID_VAL = 10000;  // とりあえず10000~をレンタルIDにしておく.

    public int _deck_index;
    public int _user_id;
    /// <summary>
    /// IsEmpty treats -1 as an empty slot; a newly constructed node holds 0, so it only counts as
    /// empty once -1 is assigned.
    /// </summary>
    private int _chara_man_id;
    public int _owner_user_id;
    public OWNER_ID_TYPE _owner_id_type;
    private StdChara.CharaDataEx _chara_data_ex;
    private League2DeckData _deck_data = null;

    /// <summary>
    /// Fills fields by name from a meta dictionary but skips the character data and the deck
    /// back-link. Those are reattached later by SetCharaDataEx and League2DeckData.AddNode.
    /// </summary>
    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[] { "_chara_data_ex", "_deck_data" });
    }
    /// <summary>
    /// Sets ownership by comparing the deck user's id with the character's owner. A match gives
    /// USER; otherwise the character is borrowed and becomes RENTAL_NPC or RENTAL_USER, depending
    /// on owner_user_data.isNpc(). owner_user_data is read only in the borrowed case, so it can be
    /// null when the ids match. _owner_user_id always takes the character's own user id.
    /// </summary>
    public void SetData_fromCharaDataEx(int user_id, League2UserInfoData owner_user_data, StdChara.CharaDataEx chara_data_ex)
    {
        _user_id = user_id;
        if (user_id != chara_data_ex._user_id)
        {
            if (owner_user_data.isNpc())
            {
                _owner_id_type = League2DeckNode.OWNER_ID_TYPE.RENTAL_NPC;
            }
            else
            {
                _owner_id_type = League2DeckNode.OWNER_ID_TYPE.RENTAL_USER;
            }
            
        }
        else
        {
            _owner_id_type = League2DeckNode.OWNER_ID_TYPE.USER;
        }
        _owner_user_id = chara_data_ex._user_id;
        _chara_data_ex = chara_data_ex;
        // IsRental runs after _owner_id_type has been set, so it sees the new classification.
        SetCharaManId(chara_data_ex._man_id, IsRental());
    }
    public int GetDeckIndex()
    {
        return _deck_index;
    }
    public bool IsEmpty()
    {
        return _chara_man_id == -1;
    }
    public bool IsRental()
    {
        if(_owner_id_type == League2DeckNode.OWNER_ID_TYPE.RENTAL_USER 
            || _owner_id_type == League2DeckNode.OWNER_ID_TYPE.RENTAL_NPC)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public int GetOwnerId()
    {
        return _owner_user_id;
    }
    /// <summary>
    /// Passes the owner id rather than _user_id, so a rental character is keyed by the player who
    /// owns it.
    /// </summary>
    public string GetGlobalManId()
    {
        return LeagueGame2.LeagueUtil.GetGlobalManId(_owner_user_id, _chara_man_id);
    }
    public void SetCharaManId(int val, bool is_rental)
    {
        _chara_man_id = val;
    }
    public int GetCharaManId()
    {
        return _chara_man_id;
    }
    /// <summary>
    /// Slots with index 11 (8 + 3) or higher are bench. For example, index 10 is a member and index
    /// 11 is bench.
    /// </summary>
    public bool IsBench()
    {
        if (_deck_index >= (8 + 3))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool IsMember()
    {
        return (!IsBench());
    }

    public int GetCharaId()
    {
        if (null == _chara_data_ex)
        {
            return -1;
        }
        return _chara_data_ex._chara_id;
    }
    /// <summary>
    /// Calls UpdateInjury before IsInjury so the answer comes from a refreshed state. This mutates
    /// the character data object the node shares.
    /// </summary>
    public bool IsInjury()
    {
        if (null == _chara_data_ex)
        {
            return false;
        }
        _chara_data_ex.UpdateInjury();
        return _chara_data_ex.IsInjury();
    }
    /// <summary>
    /// Clone
    /// </summary>
    /// <returns></returns>
    public League2DeckNode Clone()
    {
        // Shallow copy: the clone shares the original's CharaDataEx and deck object, so SetCaptain
        // on the clone also changes the original's character. League2DeckData.Clone repoints the
        // deck link through AddNode.
        return (League2DeckNode)MemberwiseClone();
    }

    /// <summary>
    /// Returns false until character data is attached. For a non-rental character, any positive
    /// _captain value counts as captain.
    /// </summary>
    public bool IsCaptain()
    {
        if (null == _chara_data_ex)
        {
            return false;
        }
        if (_chara_data_ex.IsRental)
        {//レンタル選手の場合、常にFALSE扱い.
            return false;
        }
        if (_chara_data_ex._captain > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The captain flag is stored on the CharaDataEx as 1 or 0, not on the node. Does nothing if no
    /// character data is attached.
    /// </summary>
    public void SetCaptain(bool val)
    {
        if (null == _chara_data_ex)
        {
            return;
        }
        _chara_data_ex._captain = val ? 1 : 0;
    }


    public void SetCharaDataEx(StdChara.CharaDataEx data)
    {
        _chara_data_ex = data;
    }
    public StdChara.CharaDataEx GetCharaDataEx()
    {
        return _chara_data_ex;
    }
    public void SetDeckData(League2DeckData data)
    {
        _deck_data = data;
    }
    public League2DeckData GetDeckData()
    {
        return _deck_data;
    }
    /// <summary>
    /// Maps the slot to a field position through the deck's formation, whose position indexes are
    /// one higher than deck indexes: deck index 0 asks for position 1. A node that was never linked
    /// to a deck, or a deck whose _formation_data is null, throws NullReferenceException here.
    /// </summary>
    public StdChara.POSITION GetCalcFormationPosition()
    {
        GameLib.FormationMasterData.NODE spot = _deck_data.GetFormationData();
        return spot.GetPosition_fromPositionIndex(_deck_index + 1);
    }
    /// <summary>
    /// Serializes the node through Common.CreateMemberDictionary, leaving out the character data
    /// and the deck back-link; on load the deck restores the link through AddNode.
    /// </summary>
    public IDictionary CreateDictionary()
    {
        IDictionary meta_obj = Common.CreateMemberDictionary(this, new string[] { "_chara_data_ex", "_deck_data" });
        return meta_obj;
    }
}
/// <summary>
/// A deck made of ordered slot nodes plus the formation that gives each slot its field position.
/// Its nodes point back to it.
/// </summary>
public class League2DeckData
{
    /// <summary>
    /// Stays 1 unless SetData_fromDeckData overwrites it.
    /// </summary>
    private int _deck_id = 1;
    private List<League2DeckNode> _node_list = new List<League2DeckNode>();
    private GameLib.FormationMasterData.NODE _formation_data = null;
    /// <summary>
    /// Returns the first captain in list order, or null if there is none, which includes the case
    /// where no character data has been resolved.
    /// </summary>
    public League2DeckNode GetCaptainNode()
    { 
        for (int i = 0; i < _node_list.Count; i++)
        {
            League2DeckNode node = _node_list[i];
            if (node.IsCaptain())
            {
                return node;
            }
        }
        return null;
    }
    /// <summary>
    /// Clears every captain flag first, then picks uniformly among filled, non-rental member slots
    /// and marks that one. At least one candidate must exist: with none, Random.Range(0, 0) returns
    /// 0 and rand_list[0] throws ArgumentOutOfRangeException. The int overload excludes its upper
    /// bound, so any index from 0 to Count-1 can be picked. Marking only takes effect on nodes with
    /// character data, because SetCaptain ignores the others.
    /// </summary>
    public League2DeckNode CreateRandomCaptain()
    {
        ClearCaptain();
        List<League2DeckNode> rand_list = new List<League2DeckNode>();
        for (int i = 0; i < _node_list.Count; i++)
        {
            League2DeckNode node = _node_list[i];
            if (node.IsEmpty())
            {
                continue;
            }
            if (node.IsRental())
            {//レンタルの場合、キャプテンになれない.
                continue;
            }
            if (node.IsMember() == false)
            {
                continue;
            }
            rand_list.Add(node);
        }
        int index = UnityEngine.Random.Range(0, rand_list.Count);
        rand_list[index].SetCaptain(true);
        return rand_list[index];
    }
    private void ClearCaptain()
    {
        for (int i = 0; i < _node_list.Count; i++)
        {
            League2DeckNode node = _node_list[i];
            if (node.IsEmpty())
            {
                continue;
            }
            node.SetCaptain(false);
        }
    }
    /// <summary>
    /// Sets the node's index to the list count at that moment, so indexes follow insertion order
    /// (0, 1, 2, …) and any index the node already had is overwritten. Also links the node back to
    /// this deck.
    /// </summary>
    private void AddNode(League2DeckNode node)
    {
        node._deck_index = _node_list.Count;
        _node_list.Add(node);
        node.SetDeckData(this);
    }

    /// <summary>
    /// Returns the first empty slot in list order, or null when every slot is filled.
    /// </summary>
    private League2DeckNode GetFreeNode()
    {
        for (int i = 0; i < _node_list.Count; i++)
        {
            if (_node_list[i].IsEmpty())
            {
                return _node_list[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Fills the first empty slot. If the deck has none, the character is dropped without notice.
    /// </summary>
    public void AddNode_fromCharaDataEx(int user_id, League2UserInfoData owner_user_data, StdChara.CharaDataEx chara_data)
    {
        League2DeckNode node = GetFreeNode();
        if (null == node)
        {
            return;
        }
        node.SetData_fromCharaDataEx(user_id, owner_user_data, chara_data);
    }
    /// <summary>
    /// Copies the deck shallowly, then replaces the node list with node clones added through
    /// AddNode, so each copy points at the new deck. Indexes are reassigned by current list
    /// position. Character data objects stay shared with the original.
    /// </summary>
    public League2DeckData Clone()
    {
        League2DeckData clone = (League2DeckData)MemberwiseClone();
        clone._node_list = new List<League2DeckNode>();
        for (int i = 0; i < _node_list.Count; i++)
        {
            League2DeckNode node = _node_list[i];
            League2DeckNode copy_node = node.Clone();
            clone.AddNode(copy_node);
        }
        return clone;
    }
    /// <summary>
    /// Builds one deck per dictionary entry in enumeration order. Keys are not used; each deck id
    /// comes from its DeckData.
    /// </summary>
    public static List<League2DeckData> CreateList_fromDeckDataDictionary(int user_id, Dictionary<int, Deck2.DeckData> data_dic)
    {
        List<League2DeckData> data_list = new List<League2DeckData>();
        foreach (KeyValuePair<int, Deck2.DeckData> pair in data_dic)
        {
            League2DeckData cp_deck_data = new League2DeckData();
            cp_deck_data.SetData_fromDeckData(user_id, pair.Value);
            data_list.Add(cp_deck_data);
        }
        return data_list;
    }
    /// <summary>
    /// Attaches character data to every node. With a getter, lookup uses both owner id and man id,
    /// so characters are matched per owner. With null, it falls back to GameMgr's data by man id
    /// alone. Whatever comes back, including null, replaces the node's current character data.
    /// </summary>
    public void ResolveCharaDataEx_usingICharaGetter(ICharaGetter chara_getter_intarface)
    {
        for (int i=0; i<_node_list.Count; i++)
        {
            League2DeckNode node = _node_list[i];
            StdChara.CharaDataEx chara_ex = null;
            if (null != chara_getter_intarface)
            {
                chara_ex = chara_getter_intarface.GetCharaDataEx(node.GetOwnerId(), node.GetCharaManId());
            }
            else
            {
                chara_ex = GameMgr.GetInstance().GetCharaData(node.GetCharaManId());
            }
            
            node.SetCharaDataEx(chara_ex);
        }
    }
    /// <summary>
    /// Sorts by _deck_index ascending. The subtraction gives the negative, zero or positive result
    /// Sort expects. List.Sort is not stable, but indexes assigned by AddNode or
    /// SetData_fromDeckData are distinct.
    /// </summary>
    public void SortNodeList()
    {
        _node_list.Sort(
            (League2DeckNode a, League2DeckNode b) =>
            {
                return a._deck_index - b._deck_index;
            });
    }
    /// <summary>
    /// Sorts in place and returns the live list, so callers see index order and any change they
    /// make affects the deck itself.
    /// </summary>
    public List<League2DeckNode> GetNodeList()
    {
        SortNodeList();
        return _node_list;
    }
    public GameLib.FormationMasterData.NODE GetFormationData()
    {
        return _formation_data;
    }
    public int GetDeckId()
    {
        return _deck_id;
    }
    /// <summary>
    /// Reads formation_id only when present. The value must be a boxed int for the (int) cast, or
    /// it throws InvalidCastException. Node entries are added in enumeration order and renumbered
    /// by AddNode. Existing nodes are not cleared, so a second call appends to them.
    /// </summary>
    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        if (meta_obj.ContainsKey("formation_id"))
        {
            int formation_id = (int)meta_obj["formation_id"];
            _formation_data = GameMgr.GetInstance().GetFormationMasterData().GetFormationDataNode(formation_id);
        }
        if (meta_obj.ContainsKey("node_list"))
        {
            foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)meta_obj["node_list"])
            {
                League2DeckNode node = new League2DeckNode();
                node.SetData_fromMetaObj((IDictionary<string, object>)pair.Value);
                AddNode(node);
            }
        }
    }
    /// <summary>
    /// Rebuilds the node list from scratch: member ids take indexes 0 to m-1, and bench ids
    /// continue from m. With 11 members and 3 bench entries, the bench nodes get 11, 12 and 13,
    /// which IsBench reports as bench. Every node starts as USER-owned by user_id; no character
    /// data is attached here.
    /// </summary>
    public void SetData_fromDeckData(int user_id, Deck2.DeckData deck_data)
    {
        _deck_id = deck_data._deck_id;
        _node_list.Clear();
        _formation_data = GameMgr.GetInstance().GetFormationMasterData().GetFormationDataNode(deck_data._formation_id);
        List<int> node_list = deck_data._member_list;
        for (int i = 0; i < node_list.Count; i++)
        {
            League2DeckNode node = new League2DeckNode();
            node._deck_index = i;
            node._user_id = user_id;
            node._owner_id_type = League2DeckNode.OWNER_ID_TYPE.USER;
            node._owner_user_id = user_id;
            node.SetCharaManId(node_list[i], false);
            node.SetDeckData(this);
            _node_list.Add(node);
        }
        node_list = deck_data._bench_list;
        for (int i = 0; i < node_list.Count; i++)
        {
            League2DeckNode node = new League2DeckNode();
            node._deck_index = i + deck_data._member_list.Count;
            node._user_id = user_id;
            node._owner_id_type = League2DeckNode.OWNER_ID_TYPE.USER;
            node._owner_user_id = user_id;
            node.SetCharaManId(node_list[i], false);
            node.SetDeckData(this);
            _node_list.Add(node);
        }
    }
    /// <summary>
    /// Serializes the deck's fields except the node list and formation object, then adds node_list
    /// as an array of per-node dictionaries in current list order.
    /// </summary>
    public IDictionary CreateDictionary()
    {
        IDictionary meta_obj = Common.CreateMemberDictionary(this, new string[] { "_node_list", "_formation_data" });
        IDictionary[] node_list_objs = new IDictionary[_node_list.Count];
        for (int i = 0; i < _node_list.Count; i++)
        {
            node_list_objs[i] = _node_list[i].CreateDictionary();
        }
        meta_obj.Add("node_list", node_list_objs);

        return meta_obj;
    }
}
/// <summary>
/// Master record for one league: name, banners, event link and schedule strings, plus the divisions
/// registered under it.
/// </summary>
public class League2DataM
{
    public int _league_id;
    public int _before_id;
    public string _name;
    public string _image;
    public string _banner_teaser;
    public string _banner_result;
    public string _adv_id_prologue;
    public int _event_flg;
    public int _event_id;
    public int _platform_flg;
    public string _interval_week;
    public string _interval_data;
    public string _start_teaser_time;
    public string _start_time;
    public string _end_time;
    public string _end_result_time;

    private string _scout_url = null;

    private UnityEngine.Texture _symbol_tex = null;
    private List<League2DivisionDataM> _division_data_m_list = new List<League2DivisionDataM>();

    public void SetSymbolTexture(UnityEngine.Texture tex)
    {
        _symbol_tex = tex;
    }

    public UnityEngine.Texture GetSymbolTexture()
    {
        return _symbol_tex;
    }
    /// <summary>
    /// Also sets the division's back-link to this league, which the division's event methods need.
    /// </summary>
    public void AddDivisionDataM(League2DivisionDataM division_data_m)
    {
        _division_data_m_list.Add(division_data_m);
        division_data_m.SetLeagueDataM(this);
    }
    /// <summary>
    /// Only empties the list; removed divisions keep their link back to this league.
    /// </summary>
    public void ClearDivisionDataM()
    {
        _division_data_m_list.Clear();
    }

    /// <summary>
    /// A league is a scout league whenever its scout URL is non-empty.
    /// </summary>
    public bool IsScoutLeague()
    {
        if(string.IsNullOrEmpty(_scout_url))
        {
            return false;
        }
        return true;
    }

    public string GetScoutURL()
    {
        return _scout_url;
    }

    public List<League2DivisionDataM> GetDivisionDataMList()
    {
        return _division_data_m_list;
    }

    /// <summary>
    /// Normalizes a time string to yyyy-MM-dd HH:mm:ss. Strings that pass IsFormat_yyyyMMddHHmmss
    /// are parsed by String2DateTime2, and all others by String2DateTime.
    /// </summary>
    private string recreateTimeStr(string time_str)
    {
        DateTime date_time;
        if (TimeManager.IsFormat_yyyyMMddHHmmss(time_str))
        {
            date_time = TimeManager.String2DateTime2(time_str);
        }
        else
        {
            date_time = TimeManager.String2DateTime(time_str);
        }
        return TimeManager.DateTime2String(date_time, "yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Fills fields by reflection first, then rewrites the four schedule times, so every schedule
    /// field ends in the same layout whichever input format was used.
    /// </summary>
    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj(this, meta_obj);
        _start_teaser_time = recreateTimeStr(_start_teaser_time);
        _start_time = recreateTimeStr(_start_time);
        _end_time = recreateTimeStr(_end_time);
        _end_result_time = recreateTimeStr(_end_result_time);
    }
    /// <summary>
    /// Any positive _event_flg marks an event league; zero or a negative value does not.
    /// </summary>
    public bool IsEvent()
    {
        if (_event_flg > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsEvent_ScoreAttack()
    {
        return Singleton<EventDataMgr>.GetInstance().IsScoreAttackEvent(_event_id);
    }
}

/// <summary>
/// Master record for one division of a league: point and promotion settings, reward bases, unlock
/// conditions, and links to its league, its League2DivisionDataI state and its reward data.
/// </summary>
public class League2DivisionDataM
{
    public int _league_id;
    public int _division_id;
    public string _name;
    public int _use_act;
    public int _use_condition;
    public int _point_win;
    public int _point_draw;
    public int _point_lose;
    public int _promote_point;
    public int _promote_flg;
    public int _demote_point;
    public int _demote_flg;
    public int _max_games;
    public int _adjustment_rate;
    public int _reward_g_base;
    public int _reward_fan_base;
    public int _reward_owner_exp_base;
    public int _reward_chara_exp_base;
    public int _reward_favor_base;

    public string _adv_id_promote;
    public string _adv_id_demote;
    public string _adv_id_normal;

    public string _popup_promote_title;
    public string _popup_promote_detail;

    public int _unlock_league_id;
    private string _unlock_start_time;

    private DIVISION_UNLOCK_TYPE _unlock_type;
    private int _unlock_val;

    private League2DataM _league_data_m;
    private League2DivisionDataI _division_data_i = null;
    private League2RewardDataM _league_reward_data_m = null;
    public override string ToString()
    {
        return string.Format("{0}-{1}", _league_id, _division_id);
    }
    /// <summary>
    /// Returns the unlock start time as month/day hours:minutes, or an empty string when no unlock
    /// time is set.
    /// </summary>
    public string GetUnlockStartTimeStr()
    {
        if(string.IsNullOrEmpty(_unlock_start_time))
        {
            return string.Empty;
        }
        string result;
        result = TimeManager.StringFormat(_unlock_start_time, "M/d HH:mm");
        return result;
    }
    private string recreateTimeStr(string time_str)
    {
        DateTime date_time;
        if (TimeManager.IsFormat_yyyyMMddHHmmss(time_str))
        {
            date_time = TimeManager.String2DateTime2(time_str);
        }
        else
        {
            date_time = TimeManager.String2DateTime(time_str);
        }
        return TimeManager.DateTime2String(date_time, "yyyy-MM-dd HH:mm:ss");
    }
    public DIVISION_UNLOCK_TYPE GetUnlockType()
    {
        return _unlock_type;
    }
    public int GetUnlockVal()
    {
        return _unlock_val;
    }
    /// <summary>
    /// Clone
    /// </summary>
    /// <returns></returns>
    public League2DivisionDataM Clone()
    {
        // Shallow copy: the league, division-state and reward links are shared with the original.
        // ClearILink drops only the division-state link.
        return (League2DivisionDataM)MemberwiseClone();
    }
    public void ClearILink()
    {
        _division_data_i = null;
    }

    /// <summary>
    /// One less than _max_games; for example, _max_games 10 gives 9.
    /// </summary>
    public int GetGameNum()
    {
        return _max_games - 1;
    }

    /// <summary>
    /// Needs the league link set by SetLeagueDataM, which League2DataM.AddDivisionDataM does.
    /// Without it this throws NullReferenceException, as IsEvent and getEventData also do.
    /// </summary>
    public bool IsScoreAttackEvent()
    {
        return _league_data_m.IsEvent_ScoreAttack();
    }

    /// <summary>
    /// True once the division state's _now_division_cnt reaches GetGameNum(). With _max_games 10, a
    /// count of 9 or more is the last game. Returns false when no division state is linked.
    /// </summary>
    public bool IsLastGame()
    {
        if(_division_data_i == null) return false;
        if(_division_data_i._now_division_cnt >= GetGameNum())
        {
            return true;
        }
        return false;
    }

    public void SetLeagueDataM(League2DataM data)
    {
        _league_data_m = data;
    }
    public League2DataM GetLeagueDataM()
    {
        return _league_data_m;
    }
    public void SetDivisionDataI(League2DivisionDataI data)
    {
        _division_data_i = data;
    }
    public League2DivisionDataI GetDivisionDataI()
    {
        return _division_data_i;
    }
    public void SetLeagueRewardData(League2RewardDataM data)
    {
        _league_reward_data_m = data;
    }
    public League2RewardDataM GetLeagueRewardData()
    {
        return _league_reward_data_m;
    }
    /// <summary>
    /// Converts the unlock time only when present, so an absent value stays empty and
    /// GetUnlockStartTimeStr keeps returning an empty string.
    /// </summary>
    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj(this, meta_obj);
        if(!string.IsNullOrEmpty(_unlock_start_time))
        {
            _unlock_start_time = recreateTimeStr(_unlock_start_time);
        }
    }

    public bool IsDivisionClear()
    {
        if(null == _division_data_i)
        {
            return false;
        }
        if(_division_data_i.IsClear())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Passes is_pre_playing on unchanged to the division state; returns false when no state is
    /// linked.
    /// </summary>
    public bool IsPlaying(bool is_pre_playing = true)
    {
        if(_division_data_i == null)
        {
            return false;
        }
        if(_division_data_i.IsPlaying(is_pre_playing))
        {//募集段階からチェックを行う.
            return true;
        }
        return false;
    }

    public bool IsEvent()
    {
        return _league_data_m.IsEvent();
    }

    /// <summary>
    /// Unlike GetEventDataM, this does not check IsEvent and uses whatever _event_id the league
    /// holds.
    /// </summary>
    public GameLib.EventDataMgr.OneEventData getEventData()
    {
        EventDataMgr instance = Singleton<EventDataMgr>.GetInstance();
        return instance.GetEventData(_league_data_m._event_id);
    }

    /// <summary>
    /// Returns null for non-event leagues. For event leagues it fetches master data by the league's
    /// _event_id.
    /// </summary>
    public GameLib.EventMasterDataHolder.EventMasterData GetEventDataM()
    {
        if (!IsEvent())
        {
            return null;
        }
        EventMasterDataHolder instance = Singleton<GameLib.EventMasterDataHolder>.GetInstance();
        return instance.GetData(_league_data_m._event_id);
    }
}


/// <summary>
/// Scenario prologue entry filled by reflection from a meta dictionary.
/// </summary>
public class AdvPrologue
{
    public enum SCENARIO_TYPE
    {
        TUTORIAL,
        EVENT,
        LEAGUE,
        TEAM_BTL
    }
    private string _adv_id;
    public bool _adv_flg;
    public int _event_id;
    public SCENARIO_TYPE _type;
    public string GetAdvId()
    {
        return _adv_id;
    }
    /// <summary>
    /// Only the exact string "-1" counts as empty; a null or empty id does not.
    /// </summary>
    public bool IsEmpty()
    {
        if(_adv_id == "-1")
        {
            return true;
        }
        return false;
    }
    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj(this, meta_obj);
    }
}
/// <summary>
/// One reward entry: object type and id, a fixed count or a min–max range, an extra value, and a
/// probability value used for the display label.
/// </summary>
public class RewardNode
{
    /// <summary>
    /// Item ids used in place of _id for the G and VC types in CreateIconIdAry.
    /// </summary>
    private const int ITEM_ID_G = 4;
    private const int ITEM_ID_VC = 0;
    public ObjectManager.OBJ_TYPE _type;
    public int _id;
    public int _num;
    public int _extra;
    public int _per_val;
    public int _min_num;
    public int _max_num;

    /// <summary>
    /// SetData_fromStr stores -1 in _num for range entries, so a negative _num means the count
    /// comes from _min_num to _max_num.
    /// </summary>
    public bool IsNumMinMaxType()
    {
        if (_num < 0)
        {
            return true;
        }
        return false;
    }
    public bool IsType_Item()
    {
        if (_type == ObjectManager.OBJ_TYPE.ITEM)
        {
            return true;
        }
        return false;
    }
    public bool IsType_Chara()
    {
        if (_type == ObjectManager.OBJ_TYPE.CHARA)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// G and VC rewards reuse the item icon; any type other than the four handled here gets NONE.
    /// </summary>
    public ObjectIcon.TYPE GetObjIconType()
    {
        switch (_type)
        {
            case ObjectManager.OBJ_TYPE.CHARA:
                return ObjectIcon.TYPE.CHARA_ICON;
            case ObjectManager.OBJ_TYPE.ITEM:
                return ObjectIcon.TYPE.ITEM;
            case ObjectManager.OBJ_TYPE.G:
                return ObjectIcon.TYPE.ITEM;
            case ObjectManager.OBJ_TYPE.VC:
                return ObjectIcon.TYPE.ITEM;
            default:
                return ObjectIcon.TYPE.NONE;
        }
    }

    /// <summary>
    /// For characters, _id is expanded through StdChara.CharaFormat into chara id, pose and
    /// costume. G and VC use fixed item ids. Every other type uses _id, with pose and costume set
    /// to 0.
    /// </summary>
    public int[] CreateIconIdAry()
    {
        int[] id_ary = new int[3]; // data_array of [ item_id, pose, costume ]
        switch (_type)
        {
            case ObjectManager.OBJ_TYPE.CHARA:
                Dictionary<string, int> chara_data = StdChara.CharaFormat(_id);
                id_ary[0] = chara_data["chara_id"];
                id_ary[1] = chara_data["pose"];
                id_ary[2] = chara_data["costume"];
                break;
            case ObjectManager.OBJ_TYPE.G:
                id_ary[0] = ITEM_ID_G;
                id_ary[1] = 0;
                id_ary[2] = 0;
                break;
            case ObjectManager.OBJ_TYPE.VC:
                id_ary[0] = ITEM_ID_VC;
                id_ary[1] = 0;
                id_ary[2] = 0;
                break;
            default:
                id_ary[0] = _id;
                id_ary[1] = 0;
                id_ary[2] = 0;
                break;
        }
        return id_ary;
    }
    /// <summary>
    /// Maps _per_val to a label by band: 10000 or more, or -1, gives [確定]; 7100–9999 [高確率];
    /// 2600–7099 [中確率]; 1100–2599 [低確率]; 600–1099 [稀]; below 600, including other negatives, [極稀].
    /// Because -1 is tested first, an entry parsed without a probability field shows the top label.
    /// For example, 2500 falls in the 1100–2599 band.
    /// </summary>
    public string GetPerLvStr()
    {
        string per_lv_str = string.Empty;
        if (_per_val >= 10000 || _per_val == -1)
        {
            per_lv_str = "[確定]";
        }
        else if (_per_val >= 7100 && _per_val < 10000)
        {
            per_lv_str = "[高確率]";
        }
        else if (_per_val >= 2600 && _per_val < 7100)
        {
            per_lv_str = "[中確率]";
        }
        else if (_per_val >= 1100 && _per_val < 2600)
        {
            per_lv_str = "[低確率]";
        }
        else if (_per_val >= 600 && _per_val < 1100)
        {
            per_lv_str = "[稀]";
        }
        else if (_per_val < 600)
        {
            per_lv_str = "[極稀]";
        }
        return per_lv_str;
    }
    /// <summary>
    /// Parses "type,id,count[,extra[,per]]", where count is either a number or min-max. For
    /// "1,100,3-5,0,2500" this gives type 1, id 100, _num -1, _min_num 3, _max_num 5, _extra 0 and
    /// _per_val 2500. The last two fields are optional: when absent, _per_val stays -1 and _extra
    /// keeps its current value. At least three fields are required, or indexing throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetData_fromStr(string str_data)
    {
        string[] data_array = str_data.Split(',');
        _type = (ObjectManager.OBJ_TYPE)int.Parse(data_array[0]);
        _id = int.Parse(data_array[1]);
        _per_val = -1;
        _min_num = -1;
        _max_num = -1;
        if (data_array[2].Contains("-"))
        {
            string[] range_list = data_array[2].Split('-');
            _num = -1;
            _min_num = int.Parse(range_list[0]);
            _max_num = int.Parse(range_list[1]);
        }
        else
        {
            _num = int.Parse(data_array[2]);
            _min_num = -1;
            _max_num = -1;
        }
        if (data_array.Length <= 3)
        {
            return;
        }
        _extra = int.Parse(data_array[3]);
        if (data_array.Length <= 4)
        {
            return;
        }
        _per_val = int.Parse(data_array[4]);
    }
    /// <summary>
    /// Splits on '|' and parses each non-empty segment, so "a||b" yields two nodes. A null or empty
    /// input returns an empty list, never null.
    /// </summary>
    public static List<RewardNode> CreateRewardNodeList_fromStr(string str_data)
    {
        List<RewardNode> reward_node_list_data = new List<RewardNode>();
        if (string.IsNullOrEmpty(str_data))
        {
            return reward_node_list_data;
        }
        if (str_data.Contains("{"))//ハッシュの場合はまだ使わんのでスルー.
        {
            return reward_node_list_data;
        }
        string[] reward_node_list = str_data.Split('|');

        for (int i = 0; i < reward_node_list.Length; i++)
        {
            string data = reward_node_list[i];
            if (string.IsNullOrEmpty(data))
            {
                continue;
            }
            RewardNode node = new RewardNode();
            node.SetData_fromStr(data);
            reward_node_list_data.Add(node);
        }
        return reward_node_list_data;
    }
}
