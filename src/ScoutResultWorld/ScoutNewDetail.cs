/*
 * Fills the new-character panel of the world scout result from base character data.
 */
using UnityEngine;
using StdChara;
using ScoutResult;

namespace ScoutResultWorld
{
public class ScoutNewDetail : MonoBehaviour
{
    [SerializeField]
    private TextUnit _charaName;
    [SerializeField]
    private TextUnit _charaFurigana;

    [SerializeField]
    private TextUnit _offVal;
    [SerializeField]
    private TextUnit _defVal;
    [SerializeField]
    private TextUnit _tecVal;

    [SerializeField]
    private TextUnit _growTypeVal;

    [SerializeField]
    private PositionPanel _positionPanel;

    [SerializeField]
    private SkillDisp[] _skillDispAry;

    /// <summary>
    /// Takes base data rather than owned-character data, and writes only the name, the reading and
    /// the three stat values, with technique taken from the pass value.
    /// </summary>
    public void SetCharaData(StdChara.CharaBaseData charaData, GameLib.ScoutResultData.ScoutCharaData scoutCharaData)
    {
        this._charaName.SetText(charaData._name, 0, false);
        this._charaFurigana.SetText(charaData._furigana, 0, false);
        this._offVal.SetText(charaData._offense.ToString(), 0, false);
        this._defVal.SetText(charaData._defense.ToString(), 0, false);
        this._tecVal.SetText(charaData._pass.ToString(), 0, false);
    }
    }
}
