using UnityEngine;

/// <summary>
/// Values handed from one scene to the next (the game's own, not Unity's SceneManager).
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
	// スカウト画面で最初に選ぶスカウトID(-1はなし).
	public int _scout_init_id = -1;

	// しらとりスカウト.
	public Gacha.GachaData _shiratori_scout_data = null;
	public int _shiratori_scout_count = 0;

	// シナリオ選択のタブとカテゴリ(-1はなし).
	public int _scenario_tab = 0;
	public int _scenario_category = -1;

	// ヴァルサティア(キャラのボード).
	private int _vvd_board_id = -1;
	private int _vvd_board_number = -1;
	private int _vvd_board_node_id = -1;

	/// 開くボード(キャラIDとボード番号).
	public void SetCharaValsaTiaId(int a_chara_id, int a_board_number)
	{
		_vvd_board_id = a_chara_id;
		_vvd_board_number = a_board_number;
	}

	public int GetVVDBoardId()
	{
		return _vvd_board_id;
	}

	public int GetVVDBoardNumber()
	{
		return _vvd_board_number;
	}

	/// 開いた時に合わせるノード(-1はなし).
	public void SetValsaTiaFocusNode(int a_node_id)
	{
		_vvd_board_node_id = a_node_id;
	}

	public int GetVVDBoardNodeId()
	{
		return _vvd_board_node_id;
	}
}
