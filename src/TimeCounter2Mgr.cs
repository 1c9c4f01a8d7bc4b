/*
 * Runs independent repeating actions, each with its own coroutine on a MonoBehaviour that is
 * created on first use. The interval counts frames. Pausing holds every node's count, and stopping
 * by name ends all nodes with that name. Destroying the host object triggers Cleanup, which
 * empties the node list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 複数利用可能なタイマー
/// </summary>
public class TimeCounter2Mgr : Singleton<TimeCounter2Mgr>
{
    int _id_seed;
    List<ActionNode> _node_list = new List<ActionNode>();
    MonoBehaviour _sys_mono;

    bool _is_pause;

    /// <summary>
    /// Nodes sharing a name are all kept, each with its own count. StartCoroutine runs the first
    /// step at once, so with an interval of 1 or less the action fires before this method returns.
    /// </summary>
    public ActionNode StartTimer(string a_name,int a_interval,Action a_action, bool a_same_add = false)
    {
        if (IsStartSystem() == false)
        {
            StartSystem();
        }

        ActionNode node = new ActionNode();

        node._id = CreateNodeId();
        node._name = a_name;
        node._action = a_action;
        node._inerval = a_interval;
        node._mgr = this;
        node._coroutine = _sys_mono.StartCoroutine(node.coroutine_update());

        _node_list.Add(node);

        return node;
    }

    /// <summary>
    /// Ids are handed out in sequence from 0 and are never reused.
    /// </summary>
    private int CreateNodeId()
    {
        int id = _id_seed;
        _id_seed++;
        return id;
    }

    /// <summary>
    /// Destroying the host object also ends every node's coroutine.
    /// </summary>
    public void Cleanup()
    {
        if (_sys_mono != null)
        {
            GameObject.DestroyObject(_sys_mono.gameObject);
        }
        _sys_mono = null;

        _node_list.Clear();


    }

    private bool IsStartSystem()
    {
        if (_sys_mono == null)
        {
            return false;
        }
        return true;
    }

    public void StartSystem()
    {
        GameLib.GameMgr tmp_manager;
        tmp_manager = GameLib.GameMgr.GetInstance();

        GameObject sys_mono_obj = tmp_manager.CreateSysObj(this.ToString());

        _sys_mono = sys_mono_obj.AddComponent<TimeCounter2Mgr_SystemMono>();
    }

    public void StopTimer(string a_name)
    {
        int i = 0;
        // The index advances only when nothing is removed, so the next node shifted into slot i is
        // still checked.
        while (i < _node_list.Count)
        {
            ActionNode node = _node_list[i];
            if (node._name == a_name)
            {
                _sys_mono.StopCoroutine(node._coroutine);

                _node_list.Remove(node);
            }
            else
            {
                i++;
            }
        }
    }


    //一次停止
    public void PauseTimer()
    {
        _is_pause = true;

    }
    //タイマー機能　再開
    public void ResumeTimer()
    {
        _is_pause = false;
    }

    //タイマー登録確認
    public bool IsTimer(string a_name)
    {
        int i = 0;
        while (i < _node_list.Count)
        {
            ActionNode node = _node_list[i];
            if (node._name == a_name)
            {
                return true;
            }
            i++;
        }
        return false;
    }

    public class ActionNode
    {
        public int _id;
        public string _name;
        public Action _action;
        public Coroutine _coroutine;
        public int _inerval;
        public int _cnt;
        public TimeCounter2Mgr _mgr;

        public IEnumerator coroutine_update()
        {
            while (true)
            {
                // While paused, the count stays the same and the node yields one frame at a time.
                if (_mgr._is_pause == true)
                {
                    yield return null;
                    continue;
                }
                _cnt++;
                // Example: with an interval of 3, the action runs on every third unpaused frame.
                if (_cnt >= _inerval)
                {
                    _action();

                    _cnt = 0;
                }

                yield return null;
            }


        }
    }
}


/// <summary>
/// Host for every node coroutine. Its destruction resets the manager through Cleanup, so the next
/// StartTimer creates a new host.
/// </summary>
public class TimeCounter2Mgr_SystemMono : MonoBehaviour
{
    public void OnDestroy()
    {
        TimeCounter2Mgr tmp_time_mgr;
        tmp_time_mgr = TimeCounter2Mgr.GetInstance();

        tmp_time_mgr.Cleanup();
    }


}
