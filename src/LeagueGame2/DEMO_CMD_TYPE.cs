namespace LeagueGame2{
	public enum DEMO_CMD_TYPE{
		/// <summary>
		/// Values start at 1, so a zero or default value matches no command.
		/// </summary>
		NONE = 0 ,
		COMMENTARY = 1 ,//実況.
		BATTLE_UI = 2 , 	// バトルUI
		SKILL_UI = 3 ,  	// スキルUI
		VOICE  = 4 , 	// ボイス
		SE = 5 ,		// 効果音
		COMMENT_FATE = 6, // バトル解説　運命
		ACTION_POINT = 7, //ポインティングアクション.

	};
}
