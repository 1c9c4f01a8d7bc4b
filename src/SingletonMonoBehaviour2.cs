/*
 * Keeps one persistent component of type T. If none exists, GetInstance creates it on a new
 * GameObject, marks it DontDestroyOnLoad and registers it in SingletonMonoBehaviour2Destroyer's
 * list. A component already placed in a scene is adopted by Awake instead, and any later duplicate
 * is removed. RemoveAllInheritancedClass calls the public Free method on every component of each
 * registered object by reflection, which clears the static instance. It then destroys the objects
 * and empties the list, so the next access builds a new host.
 */
using UnityEngine;
using System.Collections.Generic;


/////////////////////////////////////////////


public class SingletonMonoBehaviour2<T> : MonoBehaviour
    where T : SingletonMonoBehaviour2<T>
{
    /// <summary>
    /// Static fields of a generic class are separate for each closed type, so every subclass T has
    /// its own slot. Null means the next GetInstance call creates a new host object.
    /// </summary>
    public static T instance;
    protected GameObject _game_obj;

    public static T Instance
    {
        get
        {
            return GetInstance();
        }
    }   

    public static T GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("sys:"+typeof(T).Name);
            instance = go.AddComponent<T>();
            instance._game_obj = go;
            DontDestroyOnLoad(go);

            // Only hosts created here are registered. A scene component adopted in Awake is never
            // in the list, so the destroyer neither frees nor destroys it.
            SingletonMonoBehaviour2Destroyer._list.Add(go);
        }
        return instance;
    }

    /// <summary>
    /// シーンチェンジ・アプリ終了時等のタイミングではこっちでやっとく
    /// </summary>
    public void Free()
    {
        FreeInstance();
    }

    /// <summary>
    /// Only the static reference is cleared. The component and its GameObject stay alive until they
    /// are destroyed.
    /// </summary>
    private static void FreeInstance()
    {
        instance = null;
    }

    public GameObject GetSysGameObject()
    {
        return _game_obj;
    }

    protected void Awake()
    {        
        if (instance == null)
        {
            // 無い時
            instance = (T)this;
            _game_obj = transform.gameObject;
            DontDestroyOnLoad(_game_obj);
        }else
        {
            if (instance != this)
            {
                Common.Log2("SingletonMonoBehaviour2:すでに存在しているので強制削除します " + instance.GetType().Name, 1);
                Destroy(this);  //　すでに存在しているので殺す
            }
        }
    }
}

/// <summary>
/// シーンチェンジ・アプリ終了時に必ずよぶ
/// </summary>
public static class SingletonMonoBehaviour2Destroyer
{    
    public static List<GameObject> _list = new List<GameObject>();

    public static void RemoveAllInheritancedClass()
    {
        for (int i = 0; i < _list.Count; ++i)
        {
            Component[] ls = _list[i].GetComponents(typeof(Component));
            for (int j = 0; j < ls.Length; ++j)
            {
                System.Type target = ls[j].GetType();
                // GetMethod looks up public instance methods by name, so the inherited Free is
                // found on every subclass. Any other component on the host that has a public Free
                // method is invoked too.
                System.Reflection.MethodInfo method = target.GetMethod("Free");
                if (method != null)
                {
                    method.Invoke(ls[j], null);
                }
            }
            GameObject.Destroy(_list[i]);
        }
        // Clearing after the loop means every registered host is visited before the list is
        // emptied.
        _list.Clear();
    }
}
