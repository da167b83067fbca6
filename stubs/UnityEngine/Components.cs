// Stands in for Unity's AudioSource, AudioClip, Animator, TrailRenderer and Sprite: they keep
// their state and make no sound or picture.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool playOnAwake;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public List<AudioClip> oneShots { get; } = new List<AudioClip>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Only records the clip in oneShots for Commands.Show to list and clear. Unity plays the
        /// clip through the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class Animator : Behaviour
    {
        public string state;
        public string trigger;

        public void Play(string stateName) { state = stateName; }
        public void SetTrigger(string name) { trigger = name; }
    }

    public class TrailRenderer : Component
    {
        public float startWidth;
        public float endWidth;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Button : Behaviour { }
}
