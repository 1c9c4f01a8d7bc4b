/*
 * Fills the first-time scout panel under this object from the scout entries ScoutManager loaded.
 * Only an entry whose scout_id equals FIRST_SCOUT_ID is used. Its data goes to the btn_scout
 * ButtonScout, with ScoutManager.pressScoutBtn as the press handler. Its loaded image becomes the
 * imgBase sprite, and its id becomes the help button's id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Scout
{
	public class ScoutDispFirstTime : MonoBehaviour {

        const int FIRST_SCOUT_ID = 999;
        public void prepareScoutList(ScoutManager manager,List<object> scoutDataList)
        {
            GameObject myObj = gameObject;
            int cnt = 0;

            foreach (System.Collections.IDictionary data in scoutDataList)
            {
                // Entry values such as scout_id must be boxed ints; a boxed long or a string would
                // make the unboxing cast throw.
                int res_scout_id = (int)data["scout_id"];
                if (!(FIRST_SCOUT_ID == res_scout_id))
                {
                    continue;
                }

                GameObject go = myObj.transform.FindChild("btn_scout").gameObject;
                ButtonScout btnScout = go.GetComponent<ButtonScout>();
                btnScout.SetScoutData(data, 1, 1, (int)data["need_item_id"], (int)data["need_num"], false, true, manager.pressScoutBtn);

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
                go.SetActive(true);
                cnt++;
            }

        }
	}
}
