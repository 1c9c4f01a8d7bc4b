/*
 * Turns the server's per-board rows into read-only objects. The header row gives node and item
 * counts, scenario ids and character ids, and the user row gives a new flag and a held item count.
 * Every number is read by calling ToString and then int.Parse, so a value can arrive boxed as a
 * number or as a string. Some header keys are optional: item_num and node_num then stay 0, and
 * node_now becomes -1.
 */
using System.Collections.Generic;

namespace ValsaTiaList {
public class VVBoardHeaderData {
    public readonly int _chara_id;
    public readonly int _board_number;

    public readonly int _item_num;
    public readonly int _node_num;
    public readonly int _node_now;

    public readonly List<string> _scenario_ids;

    public readonly List<string> _chara_ids;


    public VVBoardHeaderData(Dictionary<string, object> data) {
        _chara_id = int.Parse(data["chara_id"].ToString());
        _board_number = int.Parse(data["board_number"].ToString());

        if (data.ContainsKey("item_num")) {
            _item_num = int.Parse(data["item_num"].ToString());
        }

        if (data.ContainsKey("node_num")) {
            _node_num = int.Parse(data["node_num"].ToString());
        }

        if (data.ContainsKey("node_now")) {
            _node_now = int.Parse(data["node_now"].ToString());
        } else {
            // A node_now of -1 means the current node is unknown, and the list row shows "???" for
            // it.
            _node_now = -1;
        }

        _scenario_ids = Common.SplitText(data["scenario_ids"].ToString(), ",");

        if (data.ContainsKey("chara_ids")) {
            _chara_ids = Common.SplitText(data["chara_ids"].ToString(), ",");
        }
        else {
            // The fallback list always has one entry, because ValsaTiaListManager reads
            // _chara_ids[0] without checking the count.
            var ret = new List<string>();
            ret.Add(StdChara.CHARA_ID.NPC_HISHO_TSUGUMI + "0000");
            _chara_ids = ret;
        }
    }
}

public class VVBoardUserData {
    public readonly int _chara_id;

    public readonly int _board_number;

    public readonly int _new_flag;

    public readonly int _item_num;
    public VVBoardUserData(Dictionary<string, object> data) {
        _chara_id = int.Parse(data["chara_id"].ToString());
        _board_number = int.Parse(data["board_number"].ToString());

        _new_flag = int.Parse(data["new_flag"].ToString());
        _item_num = int.Parse(data["item_num"].ToString());
    }
}
}
