/*
 * Thin wrapper around a panel GameObject and its child "text" TextUnit; Startup must run before
 * any other call, and Delete destroys the object while the wrapper itself stays.
 */
using UnityEngine;

namespace LeagueGame2
{
	public class Panel
	{
		protected	LeagueGame2		_league;

		protected TextUnit _text;
		
		protected GameObject		_panel_obj;

		public	void	Startup( LeagueGame2 league, GameObject panel_obj )
		{
			_league		 = league;

			GameObject text_obj = Common.GetFindGameObj_formPath( panel_obj, "text" );
			_text = text_obj.GetComponent<TextUnit>();

			_panel_obj = panel_obj;
		}

		public void SetText(string text)
		{
			_text._text = text;
		}

		public void SetPos(Vector3 pos)
		{
			_panel_obj.transform.localPosition = pos;
		}

		public GameObject GetGameObj()
		{
			return _panel_obj;
		}

		public	void	Delete()
		{
			Object.DestroyObject( _panel_obj );
		}
	}
}
