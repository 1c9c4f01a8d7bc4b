/*
 * Shows a character's role icon. All three icons are hidden first, then only a player-type
 * character gets its icon turned back on, so any other type shows none.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScoutResult{
public class IconRoleText : MonoBehaviour {

	[SerializeField]
	GameObject _stuff = null;			// 粉アイコン.武器.
	[SerializeField]
	GameObject _player = null;			// 音符アイコン.指揮者.
	[SerializeField]
	GameObject _manager= null;		// 楽譜アイコン.魔術士.

	public void SetData( StdChara.CharaDataEx charaData ) {

		_stuff.SetActive(false);
		_player.SetActive(false);
		_manager.SetActive(false);


		switch( charaData.CharaType ) {
			// 指揮者.
		case StdChara.CHARA_TYPE.PLAYER:
			_player.SetActive(true);
			break;
		}
	}



}
}
