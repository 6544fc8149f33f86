// Engine stand-in: the engine's animation, sprites, text meshes and sound (Animator, SpriteRenderer, Sprite, TextMesh, AudioClip, AudioSource).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The state an Animator reports: none, as it has no clips.</summary>
    public struct AnimatorStateInfo
    {
        public float normalizedTime;

        public bool IsName(string stateName) => false;
    }

    /// <summary>
    /// Keeps the parameters the game sets, for the host to read back. It has no clips: no state is
    /// current, none is in transition, and no animation event fires unless the host sends one.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        internal readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Every trigger set, in order.</summary>
        internal readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public bool IsInTransition(int layerIndex) => false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing aloud: each clip played goes to EngineHost.PlayedSounds.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) => EngineHost.PlayedSounds.Add((clip, volumeScale));
    }

    public static partial class EngineHost
    {
        /// <summary>The triggers the game set on the animator, in order.</summary>
        public static IReadOnlyList<string> Triggers(Animator animator) => animator.triggers;
    }
}
