/*
 * Shows a rarity badge and an exp gauge. Rarities 1 to 7 use fixed slots in _obj_rarity and
 * _bar_gauge. On first use, AddRarityPlus clones slot 0 with new sprites: the clone for rarity 7
 * replaces that slot, and rarities 8 to 14 become extra objects. SetRarity shows only the object
 * for the given rarity, and SetGauge fills that slot's bar. InitLayer and InitRarity apply the
 * serialized _init_ settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class RarityEmblem : MonoBehaviour {

	[SerializeField] private string _init_layer = "Default";
	[SerializeField] private string _init_sortiong_layer = "middle";
	
	[SerializeField] private int _init_base_sorting_order;
    [Button("InitLayer", "レイヤー設定")]
    public int LayerButton;

    [SerializeField] private int _init_rarity;
    [Button("InitRarity", "レアリティ設定")]
    public int RarityButton;
	


	/// <summary>
	/// Rarity 1 to 7 map to slots 0 to 6. Any other rarity finds no slot, so every slot is hidden.
	/// </summary>
	static readonly Dictionary<int,int> rarity2index = new Dictionary<int, int>(){
		{ 1,0}, {2,1}, {3,2}, {4,3}, {5,4}, {6,5}, {7,6}
	};
	/// <summary>
	/// Keyed by rarity. Rarity 7 replaces its built-in slot, and 8 to 14 become entries in
	/// _obj_rarity_plus.
	/// </summary>
	static readonly Dictionary<int,string[]> rarity2path = new Dictionary<int, string[]>(){
		{7,new string[]{"Texture/Icon/rarity_materials","rarity_vr_0"}},
		{8,new string[]{"Texture/Icon/rarity_materials","rarity_vr_1"}},
		{9,new string[]{"Texture/Icon/rarity_materials","rarity_vr_2"}},
		{10,new string[]{"Texture/Icon/rarity_materials","rarity_vr_3"}},
		{11,new string[]{"Texture/Icon/rarity_materials","rarity_vr_4"}},
		{12,new string[]{"Texture/Icon/rarity_materials","rarity_vr_5"}},
		{13,new string[]{"Texture/Icon/rarity_materials","rarity_vr_6"}},
		{14,new string[]{"Texture/Icon/rarity_materials","rarity_svr"}}
	};
	[SerializeField] private GameObject[] _obj_rarity;
	[SerializeField] private SpriteUtil.BarSpriteRenderer[] _bar_gauge;

	private int _rarity;
	private Dictionary<int,GameObject> _obj_rarity_plus = new Dictionary<int, GameObject>();

	private void AddRarityPlus()
	{
		// An empty dictionary marks first use, so the clones are built once per component and
		// later calls do nothing.
		if(_obj_rarity_plus.Count == 0)
		{
			// Slot 0 is the template. Each clone takes its parent, local position and local scale.
			GameObject org_obj = _obj_rarity[0];
			foreach(int index in rarity2path.Keys)
			{
				GameObject new_obj = GameObject.Instantiate(org_obj);
				new_obj.transform.parent = org_obj.transform.parent;
				new_obj.transform.localPosition = org_obj.transform.localPosition;
				new_obj.transform.localScale = org_obj.transform.localScale;
				GameObject img_obj = Common.GetFindGameObj_formPath(new_obj,"img");
				img_obj.GetComponent<SpriteRenderer>().sprite = SpriteManager.SetSprite(rarity2path[index]);
				if(index == 7)
				{
					// Rarity 7's slot is replaced by the clone, which keeps the old slot's active
					// state. Its gauge is taken from the clone's children, inactive ones included.
					bool b = _obj_rarity[rarity2index[7]].activeSelf;
					_obj_rarity[rarity2index[7]].SetActive(false);
					_obj_rarity[rarity2index[7]] = new_obj;
					_bar_gauge[rarity2index[7]] = new_obj.GetComponentInChildren<SpriteUtil.BarSpriteRenderer>(true);
					_obj_rarity[rarity2index[7]].SetActive(b);
				}
				else
				{
					_obj_rarity_plus.Add(index,new_obj);
				}
			}
		}
	}
    public void InitLayer()
    {
        if (LayerMask.NameToLayer(_init_layer) == -1)
        {
            return;
        }
		// Only these four sorting-layer names are accepted. Any other name returns without
		// changing anything.
		if(_init_sortiong_layer != "Default" && _init_sortiong_layer != "front" && _init_sortiong_layer != "middle" && _init_sortiong_layer != "background")
		{
            return;
		}
		
		AddRarityPlus();
		
		// Everything is activated before the layer and renderer passes, because
		// GetComponentsInChildren without true skips inactive objects. Each object's saved state
		// is restored afterward.
		Dictionary<GameObject,bool> b_dic = new Dictionary<GameObject, bool>();
		foreach(var val in _obj_rarity)
		{
			b_dic.Add(val,val.activeSelf);
			val.SetActive(true);
		}
		foreach(GameObject plus_obj in _obj_rarity_plus.Values)
		{
			b_dic.Add(plus_obj,plus_obj.activeSelf);
			plus_obj.SetActive(true);
		}
		
		
		Common.SetLayer(this.gameObject,_init_layer);
		
		foreach(GameObject obj in _obj_rarity)
		{
			SpriteRenderer[] var = obj.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer o in var)
			{
				o.sortingLayerName = _init_sortiong_layer;
				// Within a slot, "img" draws at the base order, "gage" one above, and all other
				// sprites two above; for example, base 10 gives 10, 11 and 12.
				if(o.gameObject.name == "img")
				{
					o.sortingOrder = _init_base_sorting_order;
				}
				else if(o.gameObject.name == "gage")
				{
					o.sortingOrder = _init_base_sorting_order+1;
				}
				else
				{
					o.sortingOrder = _init_base_sorting_order+2;
				}
			}
			obj.SetActive(b_dic[obj]);
		}
		foreach(GameObject plus_obj in _obj_rarity_plus.Values)
		{
			SpriteRenderer[] sr = plus_obj.transform.GetComponentsInChildren<SpriteRenderer>();;
			if(sr != null)
			{
				foreach(SpriteRenderer obj in sr)
				{
					obj.sortingLayerName = _init_sortiong_layer;
					// Renderers in the extra objects all take the base order.
					obj.sortingOrder = _init_base_sorting_order;
				}
			}
			plus_obj.SetActive(b_dic[plus_obj]);
		}
	}
    public void InitRarity()
    {
		AddRarityPlus();
		
		// For example, _init_rarity 3 shows slot 2 only, while 9 hides every slot and shows the
		// extra object keyed 9.
		int index = rarity2index.ContainsKey(_init_rarity) ? rarity2index[_init_rarity] : -1;
		for(int i = 0;i < _obj_rarity.Length;i++)
		{
			_obj_rarity[i].SetActive(i==index);
		}
		foreach(int key in _obj_rarity_plus.Keys)
		{
			_obj_rarity_plus[key].SetActive(key == _init_rarity);
		}
    }

    public void SetRarity(StdChara.CharaDataEx a_chara_data)
    {
        SetRarity(a_chara_data._rarity, a_chara_data._rank);
		// The gauge is only set below the maximum rarity read from the constant data.
		if(a_chara_data._rarity < int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)))
		{
	        GameLib.RarityData rare_data = GameLib.GameMgr.GetInstance().GetGrowRarityData(a_chara_data._rarity, a_chara_data._rank);
	        if (rare_data != null)
	        {
	            // The gauge shows progress within the current rank; for example, exp 150, rank
	            // start 100 and max 300 give 50 of 200.
	            SetGauge(a_chara_data._rank_exp - a_chara_data._rank_exp_start, rare_data._exp_max - a_chara_data._rank_exp_start);
	        }
		}

    }
	public void SetRarity(int a_rarity, int a_rank = 1)
	{
		AddRarityPlus();
		
		_rarity = a_rarity;
		
		int index = rarity2index.ContainsKey(_rarity) ? rarity2index[_rarity] : -1;
		for(int i = 0;i < _obj_rarity.Length;i++)
		{
			_obj_rarity[i].SetActive(i==index);
		}
		foreach(int key in _obj_rarity_plus.Keys)
		{
			 _obj_rarity_plus[key].SetActive(key == _rarity);
		}
	}
    public void SetRarity_fromExp(int a_exp)
    {
        GameLib.RarityData rare_data = GameLib.GameMgr.GetInstance().GetGrowRarityData_fromExp(a_exp);

        SetRarity(rare_data._rarity, rare_data._rank);
        // rare_data._exp is used as the start of that rarity's range, so the gauge counts from
        // zero within it.
        SetGauge(a_exp - rare_data._exp, rare_data._exp_max - rare_data._exp);
    }

    public void SetGauge(int a_now, int a_max)
    {
		// Only rarities 1 to 7 have gauge slots. For 8 to 14 this does nothing.
		if(rarity2index.ContainsKey(_rarity))
		{
	        SpriteUtil.BarSpriteRenderer bar_gauge = _bar_gauge[rarity2index[_rarity]];

	        if (bar_gauge != null)
	        {
				// At the maximum rarity the bar is drawn full.
				if(_rarity == int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY).ToString()))
				{
					a_now = a_max;
				}
	            bar_gauge.Val = a_now;
	            bar_gauge.MaxVal = a_max;
	            bar_gauge.Dir = SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
	            bar_gauge.UpdateSprite();
	        }
		}
    }
}
