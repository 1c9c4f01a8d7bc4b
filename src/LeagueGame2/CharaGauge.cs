/*
 * Builds and refreshes a character's name label and stamina bar. CreateCharaGaugeObj loads the
 * prefab, sets the optional icon and calls Startup on the new object. Startup writes the name and
 * finds the bar under the fixed child paths "text" and "Staminagauge", then fills the bar, so
 * SetGaugeVal_fromChara must not run before Startup.
 */
using UnityEngine;

namespace LeagueGame2
{
	/// <summary>
	/// Name and stamina bar of one character (prefab "League/PlayerName", also found inside the
	/// battle gauge), with the character icon on the team list.
	/// </summary>
	public class CharaGauge : MonoBehaviour
	{
		private LeagueGame2 _league;
		private Chara _chara;
		private SpriteUtil.BarSpriteRenderer _bar_sprite;

		public CharaGauge()
		{
		}

		// チームリスト用のゲージを作る.
		public static GameObject CreateCharaGaugeObj( LeagueGame2 league, Chara chara, Sprite icon_sprite )
		{
			GameObject obj = GameObject.Instantiate( Resources.Load( "League/PlayerName" ) as GameObject );
			GameObject icon_obj = Common.GetFindGameObj_formPath( obj, "icon" );
			// The icon child is optional: a prefab without it simply gets no icon.
			if( icon_obj != null ) {
				Common.Add_OR_GetComponent<SpriteRenderer>( icon_obj ).sprite = icon_sprite;
			}

			CharaGauge gauge = Common.Add_OR_GetComponent<CharaGauge>( obj );
			gauge.Startup( league, chara, obj );
			return obj;
		}

		// gauge_objがnullならこのオブジェクトを使う.
		public void Startup( LeagueGame2 league, Chara chara, GameObject gauge_obj )
		{
			if( gauge_obj == null ) {
				gauge_obj = gameObject;
			}
			_league = league;
			_chara = chara;

			Common.GetFindGameObj_formPath( gauge_obj, "text" ).GetComponent<TextUnit>().SetText( chara.GetName(), 0, false );
			_bar_sprite = Common.GetFindGameObj_formPath( gauge_obj, "Staminagauge" ).GetComponent<SpriteUtil.BarSpriteRenderer>();
			SetGaugeVal_fromChara( chara );
		}

		public void SetGaugeVal_fromChara( Chara chara )
		{
			// UpdateSprite runs only after both the maximum and the current stamina are set, so
			// the bar is redrawn once with both values.
			_bar_sprite.MaxVal = chara.GetStaminaMax();
			_bar_sprite.Val = chara.GetStamina();
			_bar_sprite.UpdateSprite();
		}
	}
}
