// Stand-in for Unity's Animator: the clips are not here, so each state played runs for one second of game time
// (normalizedTime goes 0 to 1 and on, scaled by speed); parameters are kept. A clip's event at its end, the game's
// onAnimationFinish (AnimationCallback), is sent to the object's scripts when a played state reaches its end.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        const float StateLength = 1f;

        string state = "";
        float startTime;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(int stateNameHash) { Play(stateNameHash.ToString(), -1, 0f); }

        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash.ToString(), layer, normalizedTime); }

        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            startTime = Time.time - normalizedTime * StateLength / (speed != 0f ? speed : 1f);
            if (!playing.Contains(this)) playing.Add(this);
        }

        // The animators whose state has not yet reached its end.
        static readonly List<Animator> playing = new List<Animator>();

        // Unity's animation pass, after Update: a state that has reached its end raises its clip's end event.
        internal static void Step()
        {
            foreach (Animator a in playing.ToArray())
            {
                if (a.destroyed) playing.Remove(a);
                else if (a.enabled && a.gameObject.activeInHierarchy && a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    playing.Remove(a);
                    Engine.SendAll(a.gameObject, "onAnimationFinish");
                }
            }
        }

        public void StopPlayback() { }

        public void Stop() { }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, (Time.time - startTime) * speed / StateLength);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;

        internal AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }

        public float normalizedTime { get; }

        // A state name, or "Layer.State".
        public bool IsName(string name) { return this.name == name || name.EndsWith("." + this.name); }
    }
}
