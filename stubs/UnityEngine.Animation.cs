// Stand-in for Unity animation (Animator, StateMachineBehaviour, legacy Animation): nothing moves; an Animator state only
// lasts its length (host-set, default 1 s, scaled by speed) and then runs its behaviours' OnStateExit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        // state name -> length in seconds; the first state given a length is the default state, entered on enable when
        // no state was played yet
        readonly List<(string state, float length)> lengths = new List<(string, float)>();
        readonly List<(string state, StateMachineBehaviour behaviour)> behaviours = new List<(string, StateMachineBehaviour)>();
        [NonSerialized] string playing;
        [NonSerialized] float elapsed, ticked;

        [field: NonSerialized] public float speed { get; set; } = 1f;

        // Host API (see the team contract).
        public void SetStateLength(string state, float seconds)
        {
            lengths.RemoveAll(l => l.state == state);
            lengths.Add((state, seconds));
        }
        public void AddBehaviour(string state, StateMachineBehaviour behaviour) => behaviours.Add((state, behaviour));

        public void Play(string stateName)
        {
            if (stateName == playing || !enabled || !gameObject.activeInHierarchy) return;
            Exit();
            playing = stateName;
            elapsed = 0;
            ticked = Time.time;
        }

        public void SetFloat(string name, float value) { }
        public void SetBool(string name, bool value) { }

        void OnEnable() { if (playing == null && lengths.Count > 0) Play(lengths[0].state); }
        void OnDisable() => playing = null;

        IEnumerable<StateMachineBehaviour> Attached(string state) =>
            behaviours.Where(b => b.state == null || b.state == state).Select(b => b.behaviour).ToArray();

        void Exit()
        {
            if (playing == null) return;
            var state = playing;
            playing = null;
            foreach (var b in Attached(state)) Engine.Guard(() => b.OnStateExit(this, new AnimatorStateInfo(), 0));
        }

        internal static void Tick()
        {
            foreach (var a in Engine.ActiveObjects().SelectMany(g => g.components.OfType<Animator>()).ToArray())
            {
                if (a.playing == null || !a.enabledCalled || a.destroyed) continue;
                a.elapsed += (Time.time - a.ticked) * a.speed;
                a.ticked = Time.time;
                var entry = a.lengths.FirstOrDefault(l => l.state == a.playing);
                if (a.elapsed >= (entry.state == null ? 1f : entry.length) - 1e-4f) a.Exit();
            }
        }
    }

    public enum WrapMode { Loop = 2 }

    public class AnimationClip : Object
    {
        public bool legacy { get; set; }
    }

    // Plays nothing; every clip name asked for exists (made on first GetClip unless the host added it with AddClip).
    public class Animation : Behaviour
    {
        readonly List<AnimationClip> clips = new List<AnimationClip>();
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool Play() => clip != null;
        public bool Play(string animation) => true;
        public void AddClip(AnimationClip clip, string newName) { clip.name = newName; clips.Add(clip); }
        public AnimationClip GetClip(string name)
        {
            var found = clips.FirstOrDefault(c => c.name == name);
            if (found == null) AddClip(found = new AnimationClip(), name);
            return found;
        }
    }
}
