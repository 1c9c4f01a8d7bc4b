/// <summary>
/// Uniform index (AUTO -1, NORMAL 0, GK 1) and an interface exposing per-character pose, costume
/// and bonus data.
/// </summary>
public enum CHARA_UNIFORM_INDEX
{
	AUTO = -1,
	NORMAL,
	GK,
}

public interface CharaSpDataM_IF
{
	int GetCharaId();
	bool IsGeneralPoseCostumeId();
	string GetPoseCostumeId();
	int GetPoseId();
	int GetCostumeId();
	int GetSortVal();
	bool IsCalcUserGet();
	int GetBonusVal(int rarity, float rate);
}
