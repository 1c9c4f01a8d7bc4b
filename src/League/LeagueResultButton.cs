/*
 * Button action that holds an integer button number, zero until SetButtonNo assigns one.
 */
using UnityEngine;

namespace League {
    public class LeagueResultButton : ButtonAction {
        private int btn_no = 0;
        public void SetButtonNo(int a_no)
        {
            btn_no = a_no;
        }
        public int GetButtonNo()
        {
            return btn_no;
        }
    }
}
