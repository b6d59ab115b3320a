// Stand-in for the Unity engine and TextMeshPro (not the real ones): animation, sound, materials
// and gizmos are kept as plain records, with only the members that the game's scripts and play/ call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => values[name] = value;

        /// <summary>A trigger reads true once it has been set.</summary>
        public void SetTrigger(string name) => values[name] = true;

        public bool GetBool(string name) => values.TryGetValue(name, out var value) && value;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>Records of what was played: Play calls and one-shot clips.</summary>
        public int timesPlayed;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            timesPlayed++;
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors.TryGetValue(name, out var value) ? value : default;
    }

    public static class Shader
    {
        internal static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

        public static void SetGlobalFloat(string name, float value) => globals[name] = value;

        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var value) ? value : 0f;
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>What Gizmos and Debug.DrawLine drew, kept so the host can print it.</summary>
        public static readonly List<(string kind, Vector3 from, Vector3 to, Color color)> drawn =
            new List<(string kind, Vector3 from, Vector3 to, Color color)>();

        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add(("line", from, to, color));

        public static void DrawRay(Vector3 from, Vector3 direction) => drawn.Add(("ray", from, from + direction, color));
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) =>
            Gizmos.drawn.Add(("line", start, end, color));
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
    }
}
