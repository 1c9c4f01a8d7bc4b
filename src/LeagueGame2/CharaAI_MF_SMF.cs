/*
 * Uses the CharaAI_MF_CMF behavior unchanged, adding no overrides.
 */
namespace LeagueGame2 {
    public class CharaAI_MF_SMF : CharaAI_MF_CMF {
        public CharaAI_MF_SMF() {
        }
    }
}
