/*
 * Uses the CharaAI_DF_CB behavior unchanged, adding no overrides.
 */
namespace LeagueGame2 {
    public class CharaAI_DF_SW : CharaAI_DF_CB {
        public CharaAI_DF_SW() {
        }
    }
}
