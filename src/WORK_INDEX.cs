/**
 * @brief シーン遷移に用いるワーク.
 */
public enum WORK_INDEX
{
	/// <summary>
	/// NONE is 0, the enum default, placed before the scene stages.
	/// </summary>
	NONE,

	ENTRY,
	BTL,
	BTL_CLIMAX,
	RESULT_WAIT,
	RESULT,
	END,
}
