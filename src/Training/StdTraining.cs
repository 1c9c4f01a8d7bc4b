/*
 * Decides whether a training menu can still raise a character. It returns true as soon as one of
 * parameters 0 to 3 has a positive menu value and the character's base value for that parameter is
 * not at its limit.
 */
using UnityEngine;

namespace Training
{
    public static class StdTraining
    {
        // メニュー項目
        public const int MENU_NONE = -1;
        public static bool IsTraining(StdChara.CharaDataEx a_chara_data, GameLib.TrainingData.TrainingUserData.TrainingMenu a_menu_data)
        {
            int[] param_id_array = new int[] { 0, 1, 2, 3 };
            foreach (int param_id in param_id_array)
            {
                GameLib.TrainingData.TrainingMenuParam menu_data = Singleton<GameLib.TrainingMenuParamHolder>.GetInstance().GetData(a_menu_data._menu);
                if (0 < menu_data._param[param_id] && false == a_chara_data.IsBaseParamLimit(param_id, 0))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
