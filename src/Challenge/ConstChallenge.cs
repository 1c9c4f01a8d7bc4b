namespace Challenge
{
	/// <summary>
	/// Values of ChallengeRow.ChallengeRowData._clear_chk (ChallengeRow shows a row as cleared when it is above 0).
	/// </summary>
	public static class ConstChallenge
	{
		public enum IS_CLEAR
		{
			NO_CLEAR = 0,
			IS_CLEAR = 1,
		}
	}
}
