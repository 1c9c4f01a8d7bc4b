/*
 * Master record for one character at one rarity. It holds the fragment count, the stat and
 * facility amounts added, the level cap and the stat caps, all set by name from a meta dictionary.
 */
using System.Collections.Generic;

public class CharaFragmentRarityDataM {
	public int _chara_id;
	public int _rarity;
	public int _fragment;
	public int _add_shoot;
	public int _add_dribble;
	public int _add_pass;
	public int _add_technic;
	public int _add_stamina;
	public int _add_recovery;
	public int _add_company;
	public int _add_stadium;
	public int _add_clubhouse;
	public int _max_lv;
	public int _max_shoot;
	public int _max_dribble;
	public int _max_pass;
	public int _max_technic;

	public CharaFragmentRarityDataM() {
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}
}
