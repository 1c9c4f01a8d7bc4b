/*
 * Shows a new outfit's name and its five stat bonuses in a scout result panel. Each stat field is
 * first set to "-" and then replaced with "+N" only when that bonus is at least 1.
 */
using UnityEngine;

namespace ScoutResult
{
    public class NewClothDisp : MonoBehaviour
    {
        [SerializeField] private TextUnit _name;
        [SerializeField] private TextUnit _status1;
        [SerializeField] private TextUnit _status2;
        [SerializeField] private TextUnit _status3;
        [SerializeField] private TextUnit _status4;
        [SerializeField] private TextUnit _status5;
        [SerializeField] private ButtonAction _button;

        public void SetData(StdChara.AppearanceData newCloth)
        {
            _name.SetText(newCloth._name);
            // Every field is reset to a dash before the checks, so a bonus of zero or below shows
            // "-" even when the panel is refilled. For example, shoot 3 with dribble 0 gives "+3"
            // and "-".
            _status1.SetText("-");
            _status2.SetText("-");
            _status3.SetText("-");
            _status4.SetText("-");
            _status5.SetText("-");


            if (1 <= newCloth._shoot)
            {
                _status1.SetText("+" + newCloth._shoot.ToString());
            }
            if (1 <= newCloth._dribble)
            {
                _status2.SetText("+" + newCloth._dribble.ToString());
            }
            if (1 <= newCloth._pass)
            {
                _status3.SetText("+" + newCloth._pass.ToString());
            }
            if (1 <= newCloth._technic)
            {
                _status4.SetText("+" + newCloth._technic.ToString());
            }
            if (1 <= newCloth._stamina)
            {
                _status5.SetText("+" + newCloth._stamina.ToString());
            }
        }
    }
}
