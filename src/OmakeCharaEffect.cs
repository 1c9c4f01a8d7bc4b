/*
 * Fills a character card from a character id with optional pose and costume overrides, and hides
 * it when its animation ends. The object starts hidden; while it is active, UpdateAnime waits on
 * the animator and then deactivates it, which IsActiveAnime reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OmakeCharaEffect : MonoBehaviour
{
	[SerializeField]
	private Animator _anim;

	[SerializeField]
	private SpriteRenderer _icon;

	[SerializeField]
	private TextUnit _text_name;

	[SerializeField]
	private TextUnit _text_costume;


	private void Awake()
	{
		gameObject.SetActive( false );
	}


	public void SetData( Dictionary<string, int> omake_data )
	{
		// omake_data must contain "id", or indexing throws KeyNotFoundException; "pose" and
		// "costume" overwrite the formatted values only when present.
		Dictionary<string, int> data = StdChara.CharaFormat( omake_data["id"] );
		if( omake_data.ContainsKey( "pose" ) ) {
			data["pose"] = omake_data["pose"];
		}
		if( omake_data.ContainsKey( "costume" ) ) {
			data["costume"] = omake_data["costume"];
		}
		GameLib.CharaMasterData characterMasterData = GameLib.GameMgr.GetInstance().GetCharaMasterData( data["chara_id"] );
		StdChara.AppearanceData appearanceData = GameLib.GameMgr.GetInstance().GetAppearanceData( data["chara_id"], data["pose"], data["costume"] );
		_text_name.SetText( characterMasterData._name, 0, false );
		_text_costume.SetText( appearanceData._name, 0, false );
		var icon = Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_chara_icon<Sprite>( data["chara_id"], data["pose"], data["costume"] );
		// Assigns a cloned copy of the loaded sprite rather than the loaded asset itself.
		_icon.sprite = Instantiate<Sprite>( icon );
	}


	public IEnumerator UpdateAnime()
	{
		// normalizedTime reaches 1.0 when one full pass of layer 0's current state ends.
		while( _anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f ) {
			yield return null;
		}
		gameObject.SetActive( false );
		yield return 0;
	}


	public bool IsActiveAnime()
	{
		return gameObject.activeSelf;
	}
}
