/*
 * Fills a character detail panel from before and after snapshots of a character, showing the after
 * state in the portrait, position panel and name display. Which stats subpanel appears depends on
 * whether the level changed, and the close button hides the panel and then calls the stored
 * callback.
 */
using UnityEngine;

namespace Chara
{
	namespace BottomDetail
	{
		public class BottomDetail : MonoBehaviour
		{
			public delegate void onCloseCallback();
			#region TEXT
			#endregion

			#region COMPONENT
			[SerializeField]
			protected ButtonAction _buttonClose;
			#endregion

			#region INSTANCE
			[SerializeField]
			private NaviChara _naviChara;
			[SerializeField]
			private PositionPanel _positionPanel;
			[SerializeField]
			private CharaNameDisp _nameDisp;
			
			[SerializeField]
			private BottomDetailLvUp _lvUp;
			[SerializeField]
			private BottomDetailNoLvUp	_noLvUp;
			#endregion

			#region PROPERTY
			#endregion

			#region VALUABLE

			private onCloseCallback _func;

			#endregion

			#region INIT
			#endregion

			#region FUNCTION

			public void SetData(StdChara.CharaDataEx beforeChara,StdChara.CharaDataEx afterChara , onCloseCallback func)
			{
				_func=func;
				// Portrait, positions and name all come from afterChara; beforeChara is only
				// passed on to the subpanels.
				_naviChara.SetChara(afterChara._chara_id,afterChara._pose,afterChara._costume,StdChara.FACE.BASIC,false);
				_positionPanel.SetProper(afterChara._proper,-1);

				// The close action reads _func when pressed, so a later SetData call replaces the
				// callback used by the same button.
				_buttonClose.SetActionFunction(delegate()
			    {
					this.gameObject.SetActive(false);
					_func();
			    });

				_nameDisp.SetData(afterChara);

				// Equal levels show the no-level-up panel; any difference, up or down, shows the
				// level-up panel.
				if(beforeChara._lv==afterChara._lv)
				{
					_lvUp.gameObject.SetActive(false);
					_noLvUp.gameObject.SetActive(true);

					_noLvUp.SetData(beforeChara,afterChara);
				}
				else
				{
					_lvUp.gameObject.SetActive(true);
					_noLvUp.gameObject.SetActive(false);

					_lvUp.SetData(beforeChara,afterChara);
				}
			}
			#endregion

			#region INTERFACE_CALLBACK
			#endregion

			#region DEBUG
			#endregion
		}
	}
}
