/*
 * Fills a character header from one CharaDataEx: rarity emblem, name, reading, level and the
 * experience needed for the next level. SetData overwrites every field, so it can be called again
 * to refresh.
 */
using UnityEngine;

namespace Chara
{
	public class CharaNameDisp : MonoBehaviour
	{
		[SerializeField] private RarityEmblem _rarity_emblem = null;

		[SerializeField] private TextUnit _name = null;
		[SerializeField] private TextUnit _furigana = null;

		[SerializeField] private TextUnit _lv = null;
		[SerializeField] private TextUnit _nextExp = null;

		public void SetData(StdChara.CharaDataEx charaData)
		{
			_rarity_emblem.SetRarity(charaData);

			// 名前.
			_name.SetText(charaData._name);

			// ふりがな.
			_furigana.SetText(charaData._furigana);

			// レベル.
			_lv.SetText(charaData._lv.ToString());

			// 次レベルまでの経験値.
			int nextExp = StdChara.GetNextExp(charaData);
			if(nextExp != -1)
			{
				_nextExp.SetText(Common.GetValueCommaStr(nextExp));
			}
			else
			{
				_nextExp.SetText(Common.GetValueCommaStr(nextExp));
			}
		}
	}
}
