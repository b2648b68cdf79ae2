// Stand-in for Unity's engine (animation and audio), not Unity: a clip plays for its length, its
// AnimationEvents are sent to the object at their time, and a sound plays for its clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
    }

    /// <summary>Blank: it has no curves, only a length (1 s unless set) and events.</summary>
    public sealed class AnimationClip : Object
    {
        public float length = 1;
        [SerializeField] List<AnimationEvent> _events = new List<AnimationEvent>();

        public AnimationEvent[] events => _events.ToArray();

        public void AddEvent(AnimationEvent e) => _events.Add(e);
    }

    /// <summary>Plays one clip at a time and sends its events as its clock passes them.</summary>
    internal sealed class ClipClock
    {
        AnimationClip _clip;
        float _start;
        float _last;

        internal string Playing => _clip != null && Time.time < _start + _clip.length ? _clip.name : null;

        internal void Play(AnimationClip clip)
        {
            _clip = clip;
            _start = Time.time;
            _last = -1;
        }

        internal void Stop() => _clip = null;

        internal void Tick(GameObject target)
        {
            if (_clip == null || _last >= _clip.length) return;
            float now = Math.Min(Time.time - _start, _clip.length);
            AnimationClip clip = _clip;
            foreach (AnimationEvent e in clip.events.Where(e => e.time > _last && e.time <= now + 1e-4f))
            {
                Host.SendMessage(target, e.functionName, e);
            }
            _last = now;
        }
    }

    internal static class Clips
    {
        internal static AnimationClip Get(List<AnimationClip> clips, string name)
        {
            AnimationClip clip = clips.FirstOrDefault(c => c != null && c.name == name);
            if (clip == null)
            {
                clip = new AnimationClip { name = name };
                clips.Add(clip);
            }
            return clip;
        }
    }

    /// <summary>Legacy animation: Play(name) plays that clip, a blank one if it holds none of that name.</summary>
    public sealed class Animation : Behaviour, ITick
    {
        public AnimationClip clip;
        [SerializeField] List<AnimationClip> _clips = new List<AnimationClip>();
        readonly ClipClock _clock = new ClipClock();

        public void AddClip(AnimationClip c, string newName)
        {
            c.name = newName;
            _clips.Add(c);
        }

        public bool Play()
        {
            AnimationClip c = clip ?? _clips.FirstOrDefault();
            if (c == null) return false;
            _clock.Play(c);
            return true;
        }

        public bool Play(string name)
        {
            _clock.Play(Clips.Get(_clips, name));
            return true;
        }

        public void CrossFade(string name, float fadeLength = 0.3f) => Play(name);
        public bool IsPlaying(string name) => _clock.Playing == name;
        public bool isPlaying => _clock.Playing != null;
        public void Stop() => _clock.Stop();
        void ITick.Tick() => _clock.Tick(gameObject);
    }

    /// <summary>Plays a state the same way, its clip named as the state.</summary>
    public sealed class Animator : Behaviour, ITick
    {
        [SerializeField] List<AnimationClip> _states = new List<AnimationClip>();
        [SerializeField] internal AnimationClip defaultState;
        readonly ClipClock _clock = new ClipClock();
        bool _on;

        /// <summary>On being enabled it starts again from its default state, as Unity's does.</summary>
        internal void Enable(bool on)
        {
            if (on && !_on && defaultState != null) _clock.Play(defaultState);
            _on = on;
        }

        public void AddState(AnimationClip c) => _states.Add(c);
        public void Play(string stateName) => _clock.Play(Clips.Get(_states, stateName));
        public void SetTrigger(string name) => Debug.Log($"Animator {gameObject.name}: trigger {name}");
        internal string playing => _clock.Playing;
        void ITick.Tick() => _clock.Tick(gameObject);
    }

    public sealed class AudioClip : Object
    {
        public float length = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        AudioClip _playing;
        float _start;

        public bool isPlaying => _playing != null && (loop || Time.time < _start + _playing.length);

        public void Play()
        {
            _playing = clip;
            _start = Time.time;
        }

        public void Stop() => _playing = null;
    }
}
