/*
 * Builds the character scenario list for this tab. It gets the scenario infos from
 * ScenarioSelectManager and makes 8 reusable rows from a prefab. It then adds one entry per
 * scenario, keyed by adv id, and refreshes the rows, the scroll bar and the tab count. Of the two
 * row callbacks, the first calls Init and the second binds the adv id.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scenario {
	public class ScenarioSelectTab1 : MonoBehaviour
	{
		[SerializeField]
		private ScrollControlList _list;
		[SerializeField]
		private ScrollControlListCamera _list_camera;
		[SerializeField]
		private TabCheck _tab_check;
		public void Init()
		{
			List<Adv.StdAdv.ScenarioInfo> info = ((ScenarioSelectManager)ScenarioSelectManager.Instance).GetCharaScenario();
			
			//ScrollControlListObjectを作ってリストに詰める
			//アイコンよりも先に親に登録されると困るので
			_list.SetNum(0);
			_list_camera.SetTarget(_list);

			// This instance serves only as the template for CreateBaseObject and is destroyed
			// right after.
			GameObject list_unit = GameObject.Instantiate(Resources.Load("Prefabs/Common/ScenarioCharaUnit_Delay")) as GameObject;
			_list.SetUseBaseObject(true);
			_list.SetReverseOffset(1);
			_list.CreateBaseObject( list_unit, 8,
			                       (ScrollControlListObject a_self, object a_temp) => {
				// The ScenarioSelectUnit is looked up once per row and cached as the object param.
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam(a_self.gameObject.GetComponent<ScenarioSelectUnit>());
				}
				ScenarioSelectUnit unit = (ScenarioSelectUnit)a_self.GetObjectParam();
				string adv_id = (string)a_temp;
				unit.Init();
			},
			                       (ScrollControlListObject a_self, object a_temp) => {
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam(a_self.gameObject.GetComponent<ScenarioSelectUnit>());
				}
				ScenarioSelectUnit unit = (ScenarioSelectUnit)a_self.GetObjectParam();
				// a_temp is the adv id passed to AddNumObject, which is why the string cast works.
				string adv_id = (string)a_temp;
				unit.SetData(0, adv_id);
			});
			GameObject.Destroy (list_unit);

			//-----------------------------------------------
			foreach( Adv.StdAdv.ScenarioInfo data in info )
			{
				// Entries are added in the order GetCharaScenario returns them.
				_list.AddNumObject(data._adv_id, -1, -1);
			}
			_list.UpdateBaseObject( true , true );
			ScrollControlListBar bar = _list.GetBar();
			if (bar != null) {
				bar.SetScale();
			}
			
			// The tab shows the entry count after all the adds.
			_tab_check.SetNum(_list.GetNum());
		}
	}
}
