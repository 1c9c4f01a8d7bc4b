// Stand-in for Unity's Animator: the clips and controllers are art, not here, so each state runs for one second of game
// time (normalizedTime goes 0 to 1 and on, scaled by speed): a state played from when it is played, the default state
// from when its object became active (as in Unity, an object activated starts its animator's default state from 0);
// parameters are kept. A clip's events are known by the scripts on the animator's object that register for them: as a
// state plays, the event partway through, CallInAnim (CallInAnimaton), is sent to them at half the state, and the end
// event, onAnimationFinish (AnimationCallback), at its end.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        const float StateLength = 1f;

        string state = "";
        float startTime;
        // When the state was last played (its object's activation after that starts the state again from 0).
        float playedAt = float.MinValue;
        // The start of the state whose events have been sent, and how many of its two events were.
        float eventsOf = float.NaN;
        int eventsSent;

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public Animator() { animators.Add(this); }

        public float speed { get; set; } = 1f;

        // The state its controller (art, not here) enters by itself, where the code waits for one: the start's scene table names it.
        internal string enteredState { set { state = value; startTime = playedAt = Time.time; } }

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(int stateNameHash) { Play(stateNameHash.ToString(), -1, 0f); }

        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash.ToString(), layer, normalizedTime); }

        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            playedAt = Time.time;
            startTime = playedAt - normalizedTime * StateLength / (speed != 0f ? speed : 1f);
        }

        // The state's start: its play, or its object's activation since.
        float StateStart()
        {
            float active = gameObject.ActiveSince();
            return active > playedAt ? active : startTime;
        }

        static readonly List<Animator> animators = new List<Animator>();

        // Unity's animation pass, after Update: each state playing sends its clip's events as it passes them (those of
        // the part played before the animator was first seen are past).
        internal static void Step()
        {
            foreach (Animator a in animators.ToArray())
            {
                if (a.destroyed || a.gameObject == null || a.gameObject.destroyed) { animators.Remove(a); continue; }
                if (a.gameObject.asset) continue;
                float start = a.StateStart(), time = a.GetCurrentAnimatorStateInfo(0).normalizedTime;
                if (start != a.eventsOf)
                {
                    a.eventsSent = float.IsNaN(a.eventsOf) ? (time >= 1f ? 2 : time >= 0.5f ? 1 : 0) : 0;
                    a.eventsOf = start;
                }
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                if (a.eventsSent < 1 && time >= 0.5f)
                {
                    a.eventsSent = 1;
                    Engine.SendAll(a.gameObject, "CallInAnim");
                }
                if (a.eventsSent < 2 && time >= 1f)
                {
                    a.eventsSent = 2;
                    Engine.SendAll(a.gameObject, "onAnimationFinish");
                }
            }
        }

        public void StopPlayback() { }

        public void Stop() { }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, (Time.time - StateStart()) * speed / StateLength);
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
