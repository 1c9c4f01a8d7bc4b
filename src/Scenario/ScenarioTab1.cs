/*
 * Fills the character-scenario tab. Init resets the scroll list count, creates one
 * ScenarioCharaUnit prefab per entry from ScenarioManager.GetCharaScenario and places each unit at
 * the list's current count before adding it. It then rescales the scroll bar and passes the entry
 * count to the tab's TabCheck.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Scenario
{
    public class ScenarioTab1 : SingletonMonoBehaviour2<ScenarioTab1>
    {
        [SerializeField]
        private ScrollControlList _list;
        [SerializeField]
        private ScrollControlListCamera _list_camera;

        [SerializeField]
        private TabCheck _tab_check;

        public void Init()
        {
            _list.SetNum(0);

            _list_camera.SetTarget(_list);

            List<Adv.StdAdv.ScenarioInfo> scenario = ((ScenarioManager)ScenarioManager.Instance).GetCharaScenario();
            foreach (Adv.StdAdv.ScenarioInfo info in scenario)
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/Scenario/ScenarioCharaUnit")) as GameObject;
                // The index is read before AddNum, so the first unit goes to slot 0, the second to
                // slot 1, and so on.
                _list.SetObjectParam(ref obj, _list.GetNum());
                ScenarioCharaUnit unit = obj.GetComponent<ScenarioCharaUnit>();

                unit.Init(info);
                _list.AddNum(unit.gameObject); 
            }

            ScrollControlListBar bar = _list.GetBar();
            if (bar != null)
            {
                bar.SetScale();
            }            
            _tab_check.SetNum(_list.GetNum());            
        }        
    }
}
