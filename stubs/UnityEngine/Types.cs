// Stand-in for Unity's engine (no registry serves it): values, input, prefs, audio, physics and scenes, only the members src/ and example/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static float Range(float min, float max)
        {
            // The upper bound is never returned, while Unity's float Range includes it; integer
            // arguments also land here, not in an int overload.
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool hasQuit { get; private set; }

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly Dictionary<string, int> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return values.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // Writes the file on every call, while Unity writes prefs to disk on Save or at quit.
            File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D, Space }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            // True only in frames that list the key, unlike Unity's test for a held key.
            return down.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return GetKey(Enum.Parse<KeyCode>(name, true));
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;

        /// <summary>
        /// Plays nothing, where Unity would play clip.
        /// </summary>
        public void Play() { }
    }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }

        public bool OverlapPoint(Vector2 point)
        {
            return Math.Abs(transform.position.x - point.x) < size.x / 2 && Math.Abs(transform.position.y - point.y) < size.y / 2;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }
    }
}
