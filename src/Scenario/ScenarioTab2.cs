/*
 * Builds the main-story tab as a two-level tree. Init groups
 * ScenarioManager.GetMainScenario(false) by main and sub category and adds one header unit per
 * main category to the scroll list. Scenarios are nested under that header either directly (sub
 * category -1) or inside a sub-category header. Only the main headers live in the scroll list and
 * in _obj_list. UpdateList, passed to every header as a callback, re-lays those headers out from
 * their stored content lengths.
 */
using System.Collections.Generic;
using UnityEngine;

using Adv;
using GameLib;

namespace Scenario
{
    public class ScenarioTab2 : SingletonMonoBehaviour2<ScenarioTab2>
    {
        [SerializeField]
        private ScrollControlList _list;
        [SerializeField]
        private ScrollControlListCamera _list_camera;

        [SerializeField]
        private TabCheck _tab_check;

        /// <summary>
        /// Main category headers in list order; UpdateList uses index i both into this list and for
        /// the list's slot position.
        /// </summary>
        private List<ScenarioMainUnit2> _obj_list;

        public ScenarioTab2()
        {

        }

        public void Init()
        {
            _obj_list = new List<ScenarioMainUnit2>();
            _list.SetNum(0);
            _list_camera.SetTarget(_list);

            // Maps main category to sub category to scenarios, kept in GetMainScenario's order;
            // sub id -1 marks scenarios that belong directly to the main category.
            Dictionary<int, Dictionary<int, List<StdAdv.ScenarioInfo>>> category_dic = new Dictionary<int, Dictionary<int, List<StdAdv.ScenarioInfo>>>();
            List<StdAdv.ScenarioInfo> scenario = ((ScenarioManager)ScenarioManager.Instance).GetMainScenario(false);

            int counter = 0;
            foreach (StdAdv.ScenarioInfo info in scenario)
            {
                if (!category_dic.ContainsKey(info._category_main))
                {
                    category_dic.Add(info._category_main, new Dictionary<int, List<StdAdv.ScenarioInfo>>());
                }
                if (!category_dic[info._category_main].ContainsKey(info._category_sub))
                {
                    category_dic[info._category_main].Add(info._category_sub, new List<StdAdv.ScenarioInfo>());
                }
                category_dic[info._category_main][info._category_sub].Add(info);

                StdAdv.ScenarioUserInfo user_info = (StdAdv.ScenarioUserInfo)((GameMgr)Singleton<GameMgr>.GetInstance()).GetScenarioUserInfoData(info._adv_id);
                if (user_info != null)
                {
                    if (user_info._read_flg == 0)
                    {
                        counter++;
                    }
                }
            }
            _tab_check.SetNum(0);
            foreach (int key in category_dic.Keys)
            {


                GameObject obj_main = Instantiate(Resources.Load("Prefabs/Scenario/ScenarioMainUnit2")) as GameObject;
                _list.SetObjectParam(ref obj_main, _list.GetNum());
                ScenarioMainUnit2 u_main = obj_main.GetComponent<ScenarioMainUnit2>();
                // The header's title is the name stored under sub id -1 for this main category, or
                // empty if no such name was loaded.
                u_main.CreateStoreContent(_list_camera, ((ScenarioManager)ScenarioManager.Instance).GetCategoryName(key, -1), 1.1f, 1.1f, UpdateList);
                _list.AddNum(u_main.gameObject);

                _obj_list.Add(u_main);   //   メインカテゴリー 1つ

                if (category_dic[key].ContainsKey(-1))   //   メインカテゴリー所属の奴 0個以上
                {
                    foreach (StdAdv.ScenarioInfo info in category_dic[key][-1])
                    {
                        GameObject obj = Instantiate(Resources.Load("Prefabs/Scenario/ScenarioMainUnit2")) as GameObject;
                        ScenarioMainUnit2 unit = obj.GetComponent<ScenarioMainUnit2>();
                        unit.CreateScenario(_list_camera, info,false);
                        u_main.GetStoreContent().Add(unit.gameObject, unit);
                    }
                }

                // Each remaining sub id gets its own header nested inside the main header, titled
                // with the fixed text サブカテゴリ rather than a looked-up name.
                foreach (int sub in category_dic[key].Keys)
                {
                    if (sub == -1)
                    {
                        continue;
                    }
                    GameObject sub_obj = Instantiate(Resources.Load("Prefabs/Scenario/ScenarioMainUnit2")) as GameObject;
                    ScenarioMainUnit2 u_sub = sub_obj.GetComponent<ScenarioMainUnit2>();
                    u_sub.CreateStoreContent(_list_camera, "サブカテゴリ", 1.1f, 1.1f, UpdateList);
                    u_main.GetStoreContent().Add(u_sub.gameObject, u_sub);

                    foreach (StdAdv.ScenarioInfo info in category_dic[key][sub])
                    {
                        GameObject obj = Instantiate(Resources.Load("Prefabs/Scenario/ScenarioMainUnit2")) as GameObject;
                        ScenarioMainUnit2 unit = obj.GetComponent<ScenarioMainUnit2>();
                        unit.CreateScenario(_list_camera, info,false);
                        u_sub.GetStoreContent().Add(unit.gameObject, unit);
                    }
                }
            }

            ScrollControlListBar bar = _list.GetBar();
            if (bar != null)
            {
                bar.SetScale();
            }            
        }

        /// <summary>
        /// Keeps each header's base slot from GetListPos(i) but subtracts the summed content length
        /// of all earlier headers from its y. Example: if header 0 holds 300 units of content and
        /// header 1 holds none, headers 1 and 2 both drop by 300, and the scroll offset becomes 300
        /// so the extra height can be scrolled. all_rect.x never changes, so the x offset stays 0.
        /// </summary>
        public void UpdateList()
        {
            // The scroll position is saved before the rebuild and restored after it, so the view
            // stays where it was.
            Vector2 pos = _list.GetPos();

            _list.SetNum(0);
            _list_camera.SetTarget(_list);
            Vector2 all_rect = Vector2.zero;

            for (int i = 0; i < _obj_list.Count; i++)
            {
                Vector3 listPos = _list.GetListPos(i);
                listPos.x -= (all_rect.x);
                listPos.y -= (all_rect.y);

                _obj_list[i].gameObject.transform.localPosition = listPos;
                all_rect.y += _obj_list[i].GetStoreContentLength();

                _list.AddNum(_obj_list[i].gameObject); 
            }
            _list.SetScrollOffsetValue(all_rect.x, all_rect.y);
            _list.SetPosY(pos.y, true, true);

            ScrollControlListBar bar = _list.GetBar();
            if (bar != null)
            {
                bar.SetScale();
            }     

        }
    }
}
