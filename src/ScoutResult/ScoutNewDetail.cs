/*
 * Fills a new-character detail panel from extended character data. It sets the rarity sprite,
 * name, reading and three stat values, the growth type text and the position panel, then shows one
 * skill slot per learned skill.
 */
using UnityEngine;
using static StdChara;

namespace ScoutResult
{
public class ScoutNewDetail : MonoBehaviour
{
    [SerializeField]
    private GameObject _rarityIcon;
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
    /// The rarity sprite is looked up from the character's rarity and rank, using the
    /// status_rarity_type sprite set.
    /// </summary>
    public void SetCharaData(StdChara.CharaDataEx charaData, GameLib.ScoutResultData.ScoutCharaData scoutCharaData)
    {
        (_rarityIcon.GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite(Resource.GetRarity((StdChara.RARITY)charaData._rarity, charaData._rank, "status_rarity_type"));
        _charaName.SetText(charaData._name, 0, false);
        _charaFurigana.SetText(charaData._furigana, 0, false);
        _offVal.SetText(charaData._offense.ToString(), 0, false);
        _defVal.SetText(charaData._defense.ToString(), 0, false);
        // The technique field shows the character's pass value.
        _tecVal.SetText(charaData._pass.ToString(), 0, false);
        _growTypeVal.SetText(charaData._type_data._comment, 0, false);
        _positionPanel.SetProper(charaData._proper, charaData._affiliation_position_index);

        // Slots are filled in order and any slot past the learned-skill count is hidden; for
        // example, with 4 slots and 2 skills, slots 0–1 show and slots 2–3 are hidden. Skills
        // beyond the slot count are not shown.
        for (int i = 0; i < _skillDispAry.Length; i++) {
            if (i < charaData._lern_skill.Count) {
                _skillDispAry[i].gameObject.SetActive(true);
                _skillDispAry[i].setData(charaData._lern_skill[i]);
            } else {
                _skillDispAry[i].gameObject.SetActive(false);
            }
        }
    }
    }
}
