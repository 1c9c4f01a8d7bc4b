/*
 * Shows the navigator character with a line of dialogue and the rarity-up effect. It uses the
 * first dialogue entry, shows the given pose and costume with a basic face, and clears all effects
 * before starting only that one.
 */
using GameLib;
using UnityEngine;
using UnityEngine.UI;

namespace ValsaTia {
	public class EffectSVenus : MonoBehaviour {
		[SerializeField]
		NaviChara _naviChara;

		//************************************************
		// SetData
		//************************************************
		public void SetData(int charaId , int pose, int costume) {

			int serifNum = 7;
			SerifData[] serifDataArr = GameMgr.GetInstance().GetSerifData(
				charaId,
				serifNum,
				true
			);

			serifDataArr[0]._chara_id = charaId;

			this._naviChara.SetComment(serifDataArr[0]);


			this._naviChara.SetChara(
				charaId,
				pose,
				costume,
				StdChara.FACE.BASIC,
				false,
				false
			);

			this._naviChara.StopEffectAll();
			this._naviChara.SetEffect(NaviChara.EFFECT.RARITY_UP_S_VENUS ,true);
		}
	}
}
