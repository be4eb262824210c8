// Plain stand-in for DragonBones (Unity runtime): armatures play named animations on scaled time; the art that would give
// real lengths is missing, so every animation lasts one second and COMPLETE comes after playTimes seconds.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public enum AnimationFadeOutMode { None = 0, SameLayer = 1, SameGroup = 2, SameLayerAndGroup = 3, All = 4, Single = 5 }

    public class EventObject
    {
        public const string START = "start";
        public const string LOOP_COMPLETE = "loopComplete";
        public const string COMPLETE = "complete";
        public string type;
        public string name;
        public Armature armature;
        public AnimationState animationState;
    }

    public class AnimationState
    {
        public string name;
        public string group;
        public int layer;
        public int playTimes;
        public float timeScale = 1f;
        /// <summary>One second: the art that would give the real length is missing.</summary>
        public float totalTime => 1f;
        public float currentTime;
        public int currentPlayTimes;
        internal bool playing;
        public bool isPlaying => playing && !isCompleted;
        public bool isCompleted { get; internal set; }
    }

    public class Slot
    {
        public string name;
        public string displayController;
        public int displayIndex;
    }

    public class Armature
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public string name;
        public Slot GetSlot(string name)
        {
            // An unknown slot name makes a new slot in this stub, while DragonBones returns null.
            if (!slots.TryGetValue(name, out Slot s)) slots[name] = s = new Slot { name = name };
            return s;
        }
    }

    public class Animation
    {
        internal readonly UnityArmatureComponent owner;
        internal Animation(UnityArmatureComponent owner) { this.owner = owner; }
        public float timeScale = 1f;
        public AnimationState lastAnimationState { get; private set; }
        public string lastAnimationName => lastAnimationState?.name;
        public bool isPlaying => lastAnimationState != null && lastAnimationState.isPlaying;
        public bool isCompleted => lastAnimationState != null && lastAnimationState.isCompleted;
        /// <summary>playTimes above 0 completes after that many seconds; 0 (or -1) loops.</summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            // With no name and no earlier animation, this stub plays an empty name, while
            // DragonBones plays the armature's default animation.
            if (animationName == null) animationName = lastAnimationName ?? "";
            // In this stub -1 loops forever. In DragonBones, -1 takes the play count from the
            // animation data.
            lastAnimationState = new AnimationState { name = animationName, playTimes = playTimes < 0 ? 0 : playTimes, playing = true };
            owner.Dispatch(EventObject.START, lastAnimationState);
            return lastAnimationState;
        }
        public AnimationState FadeIn(string animationName, float fadeInTime = -1f, int playTimes = -1, int layer = 0, string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            // fadeInTime and fadeOutMode are ignored, so the new animation starts at once.
            // DragonBones blends it in over fadeInTime and fades out other states according to
            // fadeOutMode.
            AnimationState s = Play(animationName, playTimes);
            s.layer = layer; s.group = group;
            return s;
        }
        public AnimationState GotoAndPlayByTime(string animationName, float time = 0f, int playTimes = -1)
        {
            AnimationState s = Play(animationName, playTimes);
            s.currentTime = time;
            return s;
        }
        public AnimationState GotoAndStopByTime(string animationName, float time = 0f)
        {
            if (lastAnimationState == null || lastAnimationState.name != animationName)
                lastAnimationState = new AnimationState { name = animationName };
            lastAnimationState.playing = false;
            lastAnimationState.currentTime = Mathf.Clamp(time, 0f, lastAnimationState.totalTime);
            return lastAnimationState;
        }
        public void Stop(string animationName = null)
        {
            if (lastAnimationState != null && (animationName == null || animationName == lastAnimationState.name)) lastAnimationState.playing = false;
        }
        public void Reset() { lastAnimationState = null; }

        internal void Advance(float dt)
        {
            AnimationState s = lastAnimationState;
            if (s == null || !s.isPlaying) return;
            s.currentTime += dt * timeScale * s.timeScale;
            while (s.currentTime >= s.totalTime && s == lastAnimationState && !s.isCompleted && s.playing)
            {
                s.currentPlayTimes++;
                if (s.playTimes > 0 && s.currentPlayTimes >= s.playTimes)
                {
                    s.currentTime = s.totalTime;
                    s.isCompleted = true;
                    s.playing = false;
                    owner.Dispatch(EventObject.COMPLETE, s);
                }
                else
                {
                    s.currentTime -= s.totalTime;
                    owner.Dispatch(EventObject.LOOP_COMPLETE, s);
                }
            }
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        // Runtime state: a copy made by Instantiate starts with its own (no listeners, a fresh animation).
        [System.NonSerialized] readonly Dictionary<string, List<ListenerDelegate<EventObject>>> listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();
        [System.NonSerialized] Animation _animation;
        [System.NonSerialized] Armature _armature;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public string animationName;
        public Animation animation => _animation ?? (_animation = new Animation(this));
        public Armature armature => _armature ?? (_armature = new Armature { name = name });

        void Update()
        {
            animation.Advance(Time.deltaTime);
        }

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener) => AddDBEventListener(type, listener);
        public void RemoveEventListener(string type, ListenerDelegate<EventObject> listener) => RemoveDBEventListener(type, listener);
        /// <summary>A listener added twice is called once.</summary>
        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (!listeners.TryGetValue(type, out List<ListenerDelegate<EventObject>> list)) listeners[type] = list = new List<ListenerDelegate<EventObject>>();
            if (!list.Contains(listener)) list.Add(listener);
        }
        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (listeners.TryGetValue(type, out List<ListenerDelegate<EventObject>> list)) list.Remove(listener);
        }

        internal void Dispatch(string type, AnimationState state)
        {
            if (!listeners.TryGetValue(type, out List<ListenerDelegate<EventObject>> list)) return;
            EventObject e = new EventObject { type = type, name = state.name, armature = armature, animationState = state };
            foreach (ListenerDelegate<EventObject> l in list.ToArray())
            {
                if (destroyed) return;
                l(type, e);
            }
        }
    }
}
