/*
 * Tracks the opening tutorial through a step number kept by UserData and resumes it at the scene
 * for that step. GetSceneName starts the transition itself, through StdAdv for scenario steps or
 * FadeManager for plain scenes. IsNowOpening treats any step below End as still in the tutorial.
 */
using UnityEngine;
using Adv;
using LeagueGame2;
using GameLib;

/// <summary>
/// チュートリアル管理クラス 
/// </summary>
public class OpeningTutorial : Singleton<OpeningTutorial>
{

    public enum OpeningTutorialStep : int
    {
        First = 0,      // 開始ステップ
        StartScenario,  // 導入シナリオにおいて
        BeforeGame,     // 試合前
        InGame,         // 試合中
        GameResult,     // 試合結果
        Treatment,      // 治療
        Training,       // 特訓
        EndScenario,    // 討伐シナリオ
        /// <summary>
        /// End and Skip are both at least End, so both count as finished for IsNowOpening and start
        /// no scene in GetSceneName.
        /// </summary>
        End = 10,       // 終了
        Skip = 100,     // スキップ
    }

    // シナリオファイル名
    public const string TutorialScenerio1 = "90010001";
    public const string TutorialScenerio2 = "90010002";


    /// <summary>
    /// オープニングの進行ステップに応じたシーンへ遷移する
    /// </summary>
    public string GetSceneName()
    {

        // Every branch starts its transition directly and leaves scene_name empty, so the returned
        // string is always empty.
        string scene_name = string.Empty;

        int op_step = UserData.GetOpeningStep();
        // Each test compares against the next step, so a step loads the scene for itself: e.g.
        // step 3 (InGame) fails 3 < 3 and passes 3 < 4, loading league_result.
        if(op_step < (int)OpeningTutorialStep.StartScenario) {
            StdAdv.LoadLevel(TutorialScenerio1, LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
        }else if(op_step < (int)OpeningTutorialStep.BeforeGame) {
            FadeManager.Instance.LoadLevel(LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
        }else if(op_step < (int)OpeningTutorialStep.InGame) {
            FadeManager.Instance.LoadLevel(LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
        }else if(op_step < (int)OpeningTutorialStep.GameResult) {
            FadeManager.Instance.LoadLevel("league_result", 0.2f, -0.2f);
        }else if(op_step < (int)OpeningTutorialStep.Treatment) {
            FadeManager.Instance.LoadLevel("treatment", 0.2f, -0.2f);
        }else if(op_step < (int)OpeningTutorialStep.Training) {
            FadeManager.Instance.LoadLevel("tutorial_chara", 0.2f, -0.2f);
        }else if(op_step < (int)OpeningTutorialStep.EndScenario) {
            // Step 6 plays the second scenario and then goes to ownerroom; steps 7 and above,
            // including End and Skip, load nothing.
            StdAdv.LoadLevel(TutorialScenerio2, "ownerroom", 0.2f, -0.2f);
        }else {
            scene_name = string.Empty;
        }
        return scene_name;
    }

    /// <summary>
    /// オープニングチュートリアル中かどうか返す
    /// </summary>
    public bool IsNowOpening() {
        int op_step = UserData.GetOpeningStep();
        if(op_step < (int)OpeningTutorialStep.End) {
            return true;
        }
        return false;
    }

    public void SetStartOpeningStep(OpeningTutorialStep step) {
        UserData.SetOpeningStep((int)step);
    }
}
