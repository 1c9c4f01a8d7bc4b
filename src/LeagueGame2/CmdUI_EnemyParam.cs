/*
 * Fills the stamina bar on the "gage" child with a character's current and maximum stamina, then
 * redraws it, when Startup is called.
 */
using UnityEngine;

namespace LeagueGame2
{
	public class CmdUI_EnemyParam : MonoBehaviour {
		private Chara _chara;
		private SpriteUtil.BarSpriteRenderer _stamina_bar;
		
		public void Startup( Chara chara )
		{
			
			GameObject bar_obj = Common.GetFindGameObj_formPath( this.gameObject, "gage" );
			
			
			_stamina_bar = Common.Add_OR_GetComponent<SpriteUtil.BarSpriteRenderer>( bar_obj );
			_stamina_bar.MaxVal = chara.GetStaminaMax();
			_stamina_bar.Val = chara.GetStamina();	
			_stamina_bar.UpdateSprite();
		}
	}
}
