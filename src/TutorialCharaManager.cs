using UnityEngine;
using Chara;

/// <summary>
/// Manager of the scene "tutorial_chara": the opening tutorial's turn on the character screen, loaded
/// after the treatment step. The chara rows and dialogs, set up with their tutorial flag, call back here
/// instead of sending their requests, so the costume, present and training steps send nothing; the
/// training step ends this part and the opening goes on to its next scene.
/// </summary>
public class TutorialCharaManager : CommonManager
{
	[SerializeField]
	private ConfirmCharaPresent _confirm_chara_present;		// プレゼント確認

	[SerializeField]
	private ConfirmCharaResult _confirm_chara_result;		// プレゼント結果

	[SerializeField]
	private int _present_item_id;							// チュートリアルで贈るアイテム

	[SerializeField]
	private string _appearance;								// チュートリアルで着せる衣装

	/// <summary>Costume row's equip button: the costume is put on the shown character here only.</summary>
	public void ChangeAppearance()
	{
		StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(StdChara._man_id);
		chara_data.ChangeAppearance(GameLib.GameMgr.GetInstance().GetAppearanceData(chara_data._chara_id, _appearance));
	}

	/// <summary>Item row's use button: opens the present confirmation in tutorial mode.</summary>
	public void OpenConfirmCharaPresent()
	{
		_confirm_chara_present.Init(true);
		_confirm_chara_present.Open(StdChara._man_id, _present_item_id, this);
	}

	/// <summary>Present confirmation's buttons: shows the result without a request.</summary>
	public void OpenConfirmCharaPresentResult()
	{
		_confirm_chara_result.Open(StdChara._man_id, _present_item_id);
	}

	/// <summary>Training confirmation's buttons: the training step is done, and the opening moves on.</summary>
	public void OpenConfirmTrainingResult()
	{
		Singleton<OpeningTutorial>.GetInstance().SetStartOpeningStep(OpeningTutorial.OpeningTutorialStep.Training);
		Singleton<OpeningTutorial>.GetInstance().GetSceneName();
	}
}
