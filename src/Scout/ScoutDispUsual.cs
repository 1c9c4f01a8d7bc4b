/*
 * Fills the regular scout screen from ScoutManager's entries. An entry with num 1 writes into the
 * _scout1Obj panel and any other num into _scout11Obj, so each panel ends up showing the last
 * matching entry. A panel's btn_scout gets the paid parameters, while an optional btn_scout_free
 * child gets zero cost and the free flag. Which of the two buttons is visible depends on the
 * current time compared with ScoutManager.FreeData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Scout
{
	public class ScoutDispUsual : MonoBehaviour {

        [SerializeField]
        GameObject _scout11Obj;
        [SerializeField]
        GameObject _scout1Obj;
        
        public void prepareScoutList(ScoutManager manager, List<object> scoutDataList)
        {
            GameObject objScout11 = _scout11Obj;
            GameObject objScout1 = _scout1Obj;

            GameObject objScout;
            System.DateTime nowDate = TimeManager.GetNowDateTime();

            int cnt = 0;
            foreach (System.Collections.IDictionary data in scoutDataList)
            {
                int res_num = (int)data["num"];
                if (res_num == 1)
                {
                    objScout = objScout1;
                }
                else
                {
                    objScout = objScout11;
                }

                GameObject myObj = objScout;
                GameObject go = myObj.transform.FindChild("btn_scout").gameObject;
                ButtonScout btnScout = go.GetComponent<ButtonScout>();
                btnScout.SetScoutData(data, 1, res_num, (int)data["need_item_id"], (int)data["need_num"], false, false, manager.pressScoutBtn);

                GameObject objFree = null;
                // FindChild returns null when the panel has no btn_scout_free child, so such a
                // panel keeps only the paid button.
                Transform go_free_trans = myObj.transform.FindChild("btn_scout_free");
                if (go_free_trans!=null)
                {
                    objFree = go_free_trans.gameObject;
                    btnScout = objFree.GetComponent<ButtonScout>();
                    btnScout.SetScoutData(data, 1, res_num, 0, 0, true, false, manager.pressScoutBtn);
                }

                Texture2D tex = data["img"] as Texture2D;
                Rect rect = new Rect(0, 0, tex.width, tex.height);
                Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));

                GameObject imgBaseObj = myObj.transform.FindChild("imgBase").gameObject;
                imgBaseObj.GetComponent<SpriteRenderer>().sprite = sprite;

                //helpボタン
                GameObject go_info = myObj.transform.FindChild("btn_detail").gameObject;
                //	set HelpID
                help.HelpButtonAction sc = go_info.GetComponent<help.HelpButtonAction>();
                sc._id = (int)data["scout_id"];
                // Only a num 1 scout can be free. If now is at or after the next free time (e.g.
                // FreeData 12:00, now 12:05), the paid button is hidden and the free one shown;
                // otherwise the paid button is shown. Entries with any other num always show the
                // paid button.
                if (res_num == 1 && nowDate >= manager.FreeData)
                {
                    go.SetActive(false);
                    if(objFree!=null)
                    {
                        objFree.SetActive(true);
                    }
                }
                else
                {
                    go.SetActive(true);
                    if(objFree!=null)
                    { 
                        objFree.SetActive(false);
                    }
                }
                cnt++;
            }
        }
	}
}
