/*
 * Drives the battle panel shown during a demo. Startup finds the two side gauges, the info text
 * and the success-rate number under fixed child paths, and must run before any other call, since
 * every setter uses those fields. Set1P and Set2P show or hide one side and start its gauge for a
 * character. SetDamage and SetApplyDamage pass damage to one side's gauge by index.
 */
using UnityEngine;

namespace LeagueGame2
{
	/// <summary>
	/// Battle panel shown during a demo: the two sides' gauges ("1P" left, "2P" right, each a
	/// BattleCharaGauge) with their damage, the demo title and the success rate.
	/// </summary>
	public class BattleUI : MonoBehaviour
	{
		private LeagueGame2 _league;
		private BattleCharaGauge[] _gauge_ary = new BattleCharaGauge[2];
		private TextUnit _info_text;
		private NumericObj _success_per;

		public void Startup( LeagueGame2 league )
		{
			_league = league;

			// Index 0 is the left 1P gauge and index 1 the right 2P gauge; the side argument of
			// the setters uses the same index, so only 0 or 1 are valid there.
			_gauge_ary[0] = Common.Add_OR_GetComponent<BattleCharaGauge>( Common.GetFindGameObj_formPath( gameObject, "1P" ) );
			_gauge_ary[1] = Common.Add_OR_GetComponent<BattleCharaGauge>( Common.GetFindGameObj_formPath( gameObject, "2P" ) );
			_info_text = Common.Add_OR_GetComponent<TextUnit>( Common.GetFindGameObj_formPath( gameObject, "info/text" ) );
			_success_per = Common.Add_OR_GetComponent<NumericObj>( Common.GetFindGameObj_formPath( gameObject, "success_per" ) );
			_success_per.Startup();
		}

		public void Reset()
		{
			_gauge_ary[0].Reset();
			_gauge_ary[1].Reset();
		}

		public void Set1P( Chara chara ) { tmp_SetChara( 0, chara ); }
		public void Set2P( Chara chara ) { tmp_SetChara( 1, chara ); }

		// 表示するキャラ（nullならその側を隠す）.
		private void tmp_SetChara( int side, Chara chara )
		{
			_gauge_ary[side].gameObject.SetActive( chara != null );
			if( chara != null ) {
				// The flag passed as the last argument is true only for side 0, the 1P gauge.
				_gauge_ary[side].Startup( _league, chara, side == 0 );
			}
		}

		public void SetInfo( string text )
		{
			_info_text.SetText( text );
		}

		public void SetSuccessPer( int per )
		{
			_success_per.SetNum( per );
		}

		// side 0:1P 1:2P.
		public void SetDamage( int side, int val )
		{
			_gauge_ary[side].SetDamage( val );
		}

		public void SetApplyDamage( int side )
		{
			_gauge_ary[side].SetApplyDamage();
		}

		public void SetActive( bool enable )
		{
			gameObject.SetActive( enable );
		}
	}
}
