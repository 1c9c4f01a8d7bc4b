/*
 * Fills the detail panel for a character the player already owned. It shows the name, the
 * furigana, and the awakening points before and after the scout. The before value comes from the
 * scout result's previous snapshot and the after value from the current data. Learned skills go
 * into a fixed array of skill displays. Init has no body.
 */
using UnityEngine;
using GameLib;

namespace ScoutResult
{
    /// <summary>
    /// 所持済みキャラクター詳細.
    /// </summary>
    public class ScoutAlreayHadDetail : MonoBehaviour
    {
        /// <summary>キャラクター名前.</summary>
        [SerializeField] private TextUnit _charaName;

        /// <summary>キャラクター名前ふりがな.</summary>
        [SerializeField] private TextUnit _charaFurigana;

        /// <summary>覚醒ポイント経験値前.</summary>
        [SerializeField] private TextUnit _evolValBefore;

        /// <summary>覚醒ポイント経験値後.</summary>
        [SerializeField] private TextUnit _evolValAfter;

        /// <summary>ヘルプボタン.</summary>
        [SerializeField] private ButtonAction _btnHelp;

        /// <summary>スキル描画物.</summary>
        [SerializeField] private SkillDisp[] _skillDispAry;

		/// <summary>
		/// 初期化処理.
		/// </summary>
		/// <param name="resultManager"></param>
		public void Init(ScoutResultManager resultManager)
		{
		}

        /// <summary>
        /// キャラクターデータ設定.
        /// </summary>
        /// <param name="charaData"></param>
        public void SetCharaData(StdChara.CharaDataEx charaData,
            ScoutResultData.ScoutCharaData scoutCharaData)
        {
            _charaName.SetText(charaData._name);

            _charaFurigana.SetText(charaData._furigana);

            // scoutCharaData.PrevCharaData is dereferenced without a check, so this panel needs a
            // previous snapshot to exist.
            _evolValBefore.SetText(scoutCharaData.PrevCharaData._extra_awake_pt.ToString());
            _evolValAfter.SetText(charaData._extra_awake_pt.ToString());

            // Slot j shows learned skill j while skills remain, and the remaining slots are
            // hidden. For example, five slots and three skills hide slots 3 and 4. Skills beyond
            // the slot count are not shown.
            for (int j=0; j < _skillDispAry.Length; j++)
            {
                if (j < charaData._lern_skill.Count)
                {
                    _skillDispAry[j].gameObject.SetActive(true);
                    _skillDispAry[j].setData(charaData._lern_skill[j]);
                }
                else
                {
                    _skillDispAry[j].gameObject.SetActive(false);
                }
            }
        }
    }
}
