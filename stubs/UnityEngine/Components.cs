// A plain stand-in for the Unity engine (not the engine itself): renderers, assets, animator, audio
// and canvas. Nothing is drawn or heard; each keeps what it was given, so that the start and the
// tests can read what a player would see and hear.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool flipX;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
    }

    /// <summary>
    /// Keeps its parameters, the triggers set in order and the state last played. The clips'
    /// animation events are sent by the scene builder with SendMessage.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();
        public string playing = "";

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => triggers.Add(name);
        public void Play(string stateName) => playing = stateName;

        /// <summary>One clip plays on each layer.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[1];
    }

    /// <summary>Keeps its settings and the clips it played, in order.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Canvas : Behaviour
    {
    }
}
