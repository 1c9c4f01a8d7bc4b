using UnityEngine;

namespace Chara
{
	namespace BottomDetail
	{
		/// <summary>
		/// Shows current stats next to initial stats; beforeChara is accepted but not read.
		/// </summary>
		public class BottomDetailNoLvUp : MonoBehaviour
		{
			#region TEXT
			#endregion

			#region COMPONENT
			#endregion

			#region INSTANCE
			[SerializeField]
			private TextUnit _offenseNow;
		
			[SerializeField]
			private TextUnit _defenseNow;

			[SerializeField]
			private TextUnit _tecNow;

			[SerializeField]
			private TextUnit _offece;
		
			[SerializeField]
			private TextUnit _defense;

			[SerializeField]
			private TextUnit _tec;

			#endregion

			#region PROPERTY
			#endregion

			#region VALUABLE
			#endregion

			#region INIT
			#endregion

			#region FUNCTION
			public void SetData(StdChara.CharaDataEx beforeChara,StdChara.CharaDataEx afterChara)
			{
				_offenseNow.SetText(afterChara._offense.ToString());
				_defenseNow.SetText(afterChara._defense.ToString());
				// The tec row shows the pass stat: the current value, and below it its base value (_base_param[2]).
				_tecNow.SetText(afterChara._pass.ToString());

				// The second row shows the _init_ flags and the base pass, not the values before training.
				_offece.SetText(afterChara._init_offense.ToString());
				_defense.SetText(afterChara._init_defense.ToString());
				_tec.SetText(afterChara._base_param[2].ToString());
			}
			#endregion

			#region INTERFACE_CALLBACK
			#endregion

			#region DEBUG
			#endregion
		}
	}
}
