/*
 * Maps scene names to fixed integer IDs through a static table, with lookup by name and access to
 * the whole table.
 */
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace GameLib
{
public static class SceneID
{
    /// <summary>
    /// IDs run from 1 to 52 with no repeats; a duplicate name would make the collection
    /// initializer's Add throw when the class is first used.
    /// </summary>
    private static Dictionary<string, int> _sceneIdList = new Dictionary<string, int>
        {{"adv_scenario", 1 },
        {"caution", 2 },
        {"challenge", 3 },
        {"chara", 4 },
        {"condition", 5 },
        {"debug", 6 },
        {"downloading", 7 },
        {"friend", 8 },
        {"game_record", 9 },
        {"help", 10 },
        {"help_detail", 11 },
        {"information", 12 },
        {"information_detail", 13 },
        {"information_list", 14 },
        {"league", 15 },
        {"league_0429", 16 },
        {"league_demo_player", 17 },
        {"league_exhibition", 18 },
        {"league_exhibition_result", 19 },
        {"league_game2", 20 },
        {"league_game_halftime", 21 },
        {"league_result", 22 },
        {"league_result_0501", 23 },
        {"login_bonus", 24 },
        {"manage", 25 },
        {"namechange", 26 },
        {"notice_setting", 27 },
        {"ownerroom", 28 },
        {"present", 29 },
        {"ranking", 30 },
        {"ranking_chara", 31 },
        {"ranking_event", 32 },
        {"ranking_user", 33 },
        {"ranking_winpoint", 34 },
        {"scenario_select", 35 },
        {"scout", 36 },
        {"scout_production", 37 },
        {"scout_result_0505", 38 },
        {"setting", 39 },
        {"shop", 40 },
        {"shopTutorial", 41 },
        {"takeover", 42 },
        {"team_edit", 43 },
        {"title", 44 },
        {"treatment", 45 },
        {"tutorial_initialsetting", 46 },
        {"_common", 47 },
        {"tutorial_chara", 48 },
        {"chara_list", 49 },
        {"expedition", 50 },
        {"ownerroom_v5", 51 },
        {"scout_result_0505_v5", 52 }
        };

    /// <summary>
    /// Unknown names return -1; the default comparer is case-sensitive, so a name in different case
    /// is unknown too.
    /// </summary>
    public static int SceneNameToSceneID(string sceneName)
    {
        if (_sceneIdList.ContainsKey(sceneName))
        {
            return _sceneIdList[sceneName];
        }
        return -1;
    }

    /// <summary>
    /// Returns the shared dictionary itself, so any change a caller makes alters lookups for every
    /// caller.
    /// </summary>
    public static Dictionary<string, int> GetSceneIdList()
    {
        return _sceneIdList;
    }
}
}
