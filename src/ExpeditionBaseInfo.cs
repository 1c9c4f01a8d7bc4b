/// <summary>
/// Plain per-level record of expedition settings and rewards, held as public settable properties.
/// It has no logic, and both reward fields are kept as strings.
/// </summary>
public class ExpeditionBaseInfo
{
	public int lv { get; set; }
	public int member_num { get; set; }
	public int boost_param { get; set; }
	public int need_use_charge { get; set; }
	public int goods_update_limit { get; set; }
	public int common_update_limit { get; set; }
	public int common_reset_use_num { get; set; }
	public int need_time { get; set; }
	public int reward_exp { get; set; }
	public string reward_item { get; set; }
	public string lv_up_reward_item { get; set; }
}
