// Stand-in for the Unity engine's legacy animation: clips hold curves on transform properties
// and events; playing a clip samples its curves over game time until its last key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    t = t * t * (3 - 2 * t);
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        internal readonly List<KeyValuePair<string, AnimationCurve>> curves = new List<KeyValuePair<string, AnimationCurve>>();
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // relativePath and type are ignored here: every curve drives the animated object's own
            // transform, whereas Unity applies it to the child at relativePath.
            curves.Add(new KeyValuePair<string, AnimationCurve>(propertyName, curve));
        }

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }

        public float length
        {
            get
            {
                float l = 0;
                foreach (var c in curves) if (c.Value.keys.Length > 0) l = Math.Max(l, c.Value.keys[c.Value.keys.Length - 1].time);
                foreach (AnimationEvent e in events) l = Math.Max(l, e.time);
                return l;
            }
        }
    }

    public class AnimationState
    {
        public float time;
        public AnimationClip clip;
        public string name;
    }

    public class Animation : Behaviour
    {
        public bool playAutomatically = true;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState current;
        Queue<string> queued = new Queue<string>();

        internal override Component CloneFor(GameObject owner)
        {
            Animation a = (Animation)base.CloneFor(owner);
            a.states = states.ToDictionary(p => p.Key, p => new AnimationState { name = p.Key, clip = p.Value.clip });
            a.current = null;
            a.queued = new Queue<string>();
            return a;
        }

        public AnimationState this[string name]
        {
            get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, clip = clip };
        }

        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }

        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            queued.Clear();
            current = s;
            s.time = 0;
            Sample(s, 0);
            return true;
        }

        public void PlayQueued(string name)
        {
            if (this[name] == null) return;
            if (current == null) Play(name); else queued.Enqueue(name);
        }

        internal void Advance(float dt)
        {
            if (current == null || !enabled) return;
            AnimationState s = current;
            float before = s.time;
            s.time += dt;
            Sample(s, s.time);
            foreach (AnimationEvent e in s.clip.events)
                if (e.time > before - 1e-6f && e.time <= s.time) gameObject.SendMessage(e.functionName);
            if (s.time >= s.clip.length && current == s)
            {
                current = null;
                if (queued.Count > 0) Play(queued.Dequeue());
            }
        }

        void Sample(AnimationState s, float time)
        {
            Transform t = transform;
            foreach (var c in s.clip.curves)
            {
                float v = c.Value.Evaluate(time);
                string[] parts = c.Key.Split('.');
                // Any property other than localScale is written to localPosition here; Unity
                // animates the property the curve names.
                Vector3 vec = parts[0] == "localScale" ? t.localScale : t.localPosition;
                if (parts[1] == "x") vec.x = v; else if (parts[1] == "y") vec.y = v; else vec.z = v;
                if (parts[0] == "localScale") t.localScale = vec; else t.localPosition = vec;
            }
        }
    }
}
