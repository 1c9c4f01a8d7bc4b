// Stand-in for the Tapjoy Unity plug-in's TJPlacement: a request never finds content. As the
// service would, the answer comes on a later frame (the game sets its scene delegate right after
// asking), as OnRequestSuccess with IsContentAvailable() false.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        private readonly string _name;

        private TJPlacement(string name)
        {
            _name = name;
        }

        public static TJPlacement CreatePlacement(string name)
        {
            return new TJPlacement(name);
        }

        public string GetName()
        {
            return _name;
        }

        public void RequestContent()
        {
            TapjoyCallbackQueue.Post(() => { if (OnRequestSuccess != null) OnRequestSuccess(this); });
        }

        public bool IsContentAvailable()
        {
            return false;
        }

        public bool IsContentReady()
        {
            return false;
        }

        public void ShowContent() { }
    }

    /// <summary>Raises queued Tapjoy callbacks on the next frame, from a hidden object kept across scenes.</summary>
    internal class TapjoyCallbackQueue : MonoBehaviour
    {
        private static TapjoyCallbackQueue _instance;
        private readonly List<Action> _pending = new List<Action>();

        public static void Post(Action callback)
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("TapjoyUnity");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<TapjoyCallbackQueue>();
            }
            _instance._pending.Add(callback);
        }

        private void Update()
        {
            Action[] callbacks = _pending.ToArray();
            _pending.Clear();
            foreach (Action callback in callbacks)
            {
                callback();
            }
        }
    }
}
