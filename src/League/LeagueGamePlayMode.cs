/*
 * Sets up the play-mode choice. The semi-auto button is always wired. The manual button is shown
 * and wired only once the owner level reaches the unlock level; otherwise a locked button naming
 * that level is shown. Both handlers write the chosen mode into the shared game setup data, stop
 * the tutorial and move the league scene to its select phase. A first-win bonus marker is shown
 * while no first win is recorded.
 */
using UnityEngine;
using GameLib;

namespace League
{
	public class LeagueGamePlayMode: MonoBehaviour
	{
        [SerializeField]
        private GameObject _btn_semiauto;
        [SerializeField]
        private GameObject _btn_manual;
        [SerializeField]
        private GameObject _btn_manual_lock;
        [SerializeField]
        private GameObject _obj_first_win_bonus;

        public void SetGamePlayMode()
        {
            GameSetupUserData game_setup_user_data = StdLeague.GetGameSetupUserData();

            GameBonusData game_bonus_data = StdLeague.GetGameBonusData();
            int owner_lv = UserData.GetOwnerLv();
            // Both manual buttons are hidden first, so exactly one of them ends up visible.
            _btn_manual.SetActive(false);
            _btn_manual_lock.SetActive(false);

            // 通常プレイの時
            _btn_semiauto.GetComponent<ButtonAction>().SetActionFunction(() =>
            {
                // The chosen mode is later sent as game_play_mode by the boost request in
                // LeagueGameConfirm.
                game_setup_user_data._game_play_mode = int.Parse(Def.GetConstData(Def.GAME_PLAY_MODE_SEMI_AUTO));
                Common.Log("game_play_mode = " + game_setup_user_data._game_play_mode + ", game_play_mode_before = " + game_setup_user_data._game_play_mode_before);
                //チュートリアルで、エンドレスでマニュアルを選んだときにマニュアルボタンにもどる可能性があるから、ここでチュートリアル停止
                Debug.Log("league チュートリアル停止");
                Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = true;
                StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.LEAGUE_SELECT);
                StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE2);
            });
            // マニュアルプレイの場合
            if (owner_lv >= game_setup_user_data._game_play_mode_manual_condition)
            {
                // The bonus multiplier is shown with at most two decimals; for example, 1.5 gives
                // "×1.5" and 2 gives "×2".
                Common.SetFindTextVal(_btn_manual, "_dytext_manual_bounus", "×" + game_bonus_data._bonus_game_play_mode_manual.ToString("0.##"));
                // chose mode
                _btn_manual.GetComponent<ButtonAction>().SetActionFunction(() =>
                {
                        game_setup_user_data._game_play_mode = int.Parse(Def.GetConstData(Def.GAME_PLAY_MODE_MANUAL));
                        Common.Log("game_play_mode = " + game_setup_user_data._game_play_mode + ", game_play_mode_before = " + game_setup_user_data._game_play_mode_before);
                        //上記の内容と同じ
                        Debug.Log("league チュートリアル停止");
                        Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = true;
                        StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.LEAGUE_SELECT);
                        StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE2);
                });
                _btn_manual.SetActive(true);
            }
            else
            {
                // Shows the owner level at which manual play unlocks.
                Common.SetFindTextVal(_btn_manual_lock, "_dytext_manual_bounus", "オーナーレベル" + game_setup_user_data._game_play_mode_manual_condition + "で開放!!");
                _btn_manual_lock.SetActive(true);
            }
            // 初勝利ボーナス
            if (game_setup_user_data._game_first_win_flg == false)
            {
                // The marker is visible only while _game_first_win_flg is false.
                _obj_first_win_bonus.SetActive(true);
            }
            else
            {
                _obj_first_win_bonus.SetActive(false);
            }
        }
    }
}
