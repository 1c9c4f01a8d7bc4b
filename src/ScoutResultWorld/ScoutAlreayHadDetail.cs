/*
 * Fills the detail panel used when a scouted character is already owned. It shows the name, the
 * reading and the extra-awake count before and after, plus the learned skills. Init wires the help
 * button to the result manager's awake help window.
 */
using UnityEngine;
using StdChara;
using ScoutResult;

namespace ScoutResultWorld {
public class ScoutAlreayHadDetail : MonoBehaviour
{
    [SerializeField]
    private TextUnit _charaName;
    [SerializeField]
    private TextUnit _charaFurigana;

    [SerializeField]
    private TextUnit _evolValBefore;
    [SerializeField]
    private TextUnit _evolValAfter;

    [SerializeField]
    private ButtonAction _btnHelp;

    [SerializeField]
    private SkillDisp[] _skillDispAry;

    private ScoutResultWorldManager _resultManager;

    /// <summary>
    /// Must run before the help button is pressed, because the button's action reads the stored
    /// manager.
    /// </summary>
    public void Init(ScoutResultWorldManager resultManager)
    {
        this._resultManager = resultManager;
        this._btnHelp.SetActionFunction(() =>
        {
            _resultManager.ShowAwakeHelpWidnow();
        });
    }

    public void SetCharaData(StdChara.CharaDataEx charaData, GameLib.ScoutResultData.ScoutCharaData scoutCharaData)
    {
        this._charaName.SetText(charaData._name, 0, false);
        this._charaFurigana.SetText(charaData._furigana, 0, false);
        this._evolValBefore.SetText(charaData._extra_awake_pt.ToString(), 0, false);
        // The after value is always one more than the current count, so 2 is shown as 2 → 3.
        this._evolValAfter.SetText((charaData._extra_awake_pt + 1).ToString(), 0, false);

        // Same slot rule as the other detail panels: one visible slot per learned skill, with the
        // rest hidden.
        for (int i = 0; i < this._skillDispAry.Length; i++) {
            if (i < charaData._lern_skill.Count) {
                this._skillDispAry[i].gameObject.SetActive(true);
                this._skillDispAry[i].setData(charaData._lern_skill[i]);
            } else {
                this._skillDispAry[i].gameObject.SetActive(false);
            }
        }
    }
    }
}
