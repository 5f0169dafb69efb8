// Stand-in for the Unity engine, which cannot run here: canvas, animation, audio, particles, assets and logging.
// Nothing is drawn or heard; each keeps the state that the scripts set and read.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    /// <summary>
    /// Every state plays a clip of the same fixed length.
    /// </summary>
    public class Animator : Behaviour
    {
        const float ClipLength = 0.25f;

        string stateName;
        double stateStartTime;

        public void Play(string stateName)
        {
            this.stateName = stateName;
            stateStartTime = EngineLoop.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(stateName, (float)((EngineLoop.time - stateStartTime) / ClipLength));
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name) => stateName == name;
    }

    /// <summary>
    /// Every clip lasts the same fixed time; a looping clip plays until stopped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        const double ClipLength = 1.0;

        public AudioClip clip;
        public bool loop;

        double playingUntil = double.NegativeInfinity;

        public bool isPlaying => EngineLoop.time < playingUntil;

        public void Play()
        {
            playingUntil = loop ? double.PositiveInfinity : EngineLoop.time + ClipLength;
        }

        public void PlayOneShot(AudioClip clip)
        {
            playingUntil = Math.Max(playingUntil, EngineLoop.time + ClipLength);
        }

        public void Stop()
        {
            playingUntil = double.NegativeInfinity;
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }

        public void Emit(int count)
        {
            particleCount += count;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads a text asset from the Resources folder shipped beside the program; the path has no extension.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) as T;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
