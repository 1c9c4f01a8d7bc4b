/*
 * Wraps a button GameObject: Startup stores it and finds its "text" child's TextUnit for SetText,
 * and GetBtnAction fetches the ButtonAction component again on each call.
 */
using UnityEngine;

namespace LeagueGame2
{
	public class TestButton
	{
		protected	LeagueGame2		_league;

		protected GameObject _game_obj;

		protected TextUnit _text_unit;


		public	virtual void	Startup( LeagueGame2 league, GameObject game_obj )
		{
			_league		 = league;
			_game_obj = game_obj;

			GameObject text_unit = Common.GetFindGameObj( _game_obj, "text" );

			_text_unit = text_unit.GetComponent<TextUnit>();
		}

		public void SetText(string str)
		{
			_text_unit._text = str;
		}

		public ButtonAction GetBtnAction()
		{
			return _game_obj.GetComponent<ButtonAction>();
		}
	}
}
