// Stand-in for the Unity engine's values, renderers, camera, resources and saved data: only the
// members that the game's scripts and the example call. Nothing is drawn and no sound is played;
// what would be drawn can be read back from the renderers' fields.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);

        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The highest value is left out, as with Unity's int overload.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads only the size from the PNG header; the pixels are never drawn here.
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24)
            {
                return false;
            }
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            return new Sprite { texture = texture, rect = rect, bounds = new Bounds { size = size } };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class LineRenderer : Component
    {
        public float startWidth, endWidth;
        Vector3[] positions = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class BoxCollider2D : Component
    {
        /// <summary>
        /// Left unset, size is zero here, so the box holds only its centre point; Unity gives a
        /// newly added BoxCollider2D a non-zero size. Rotation is not applied here, unlike Unity.
        /// </summary>
        public Vector2 offset, size;

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.localScale, centre = transform.position;
            return Math.Abs(point.x - centre.x - offset.x * scale.x) <= size.x * scale.x / 2
                && Math.Abs(point.y - centre.y - offset.y * scale.y) <= size.y * scale.y / 2;
        }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Emits nothing here; Unity would start the particle system.
        /// </summary>
        public void Play()
        {
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Plays nothing and always returns true here; Unity plays the default clip and returns
        /// false when there is none.
        /// </summary>
        public bool Play() => true;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Stays true here until Stop is called; in Unity it turns false when the clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        // Plays nothing: the log names the sound that would start.
        public void Play()
        {
            isPlaying = true;
            Debug.Log("(sound: " + gameObject.name + ")");
        }

        public void Stop() => isPlaying = false;
    }

    public static class Screen
    {
        /// <summary>
        /// The host sets these here; in Unity they are read-only and come from the display.
        /// </summary>
        public static int width, height;
    }

    // Orthographic, looking along z; orthographicSize is half the height of its view.
    public class Camera : Behaviour
    {
        /// <summary>
        /// The last camera constructed becomes main here; Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get; private set; }
        public float orthographicSize = 5;

        public Camera()
        {
            main = this;
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float unitsPerPixel => orthographicSize * 2 / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(transform.position.x + (p.x - pixelWidth / 2f) * unitsPerPixel, transform.position.y + (p.y - pixelHeight / 2f) * unitsPerPixel, transform.position.z + p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3((p.x - transform.position.x) / unitsPerPixel + pixelWidth / 2f, (p.y - transform.position.y) / unitsPerPixel + pixelHeight / 2f, p.z - transform.position.z);
    }

    public static class Gizmos
    {
        // Editor drawing: nothing to draw here.
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public static class Resources
    {
        // The Texture2D of Resources/<path>.png beside the game, or null.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file))
            {
                return null;
            }
            var texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(file));
            return texture;
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "puzzle");
    }

    // Kept as key=value lines in PlayerPrefs.txt under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Load() => File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        static void Save(Dictionary<string, int> prefs)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static bool HasKey(string key) => Load().ContainsKey(key);

        public static int GetInt(string key) => Load().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value;
            Save(prefs);
        }

        public static void DeleteAll() => Save(new Dictionary<string, int>());
    }

    // Sign-in always succeeds; scores are kept in memory under their leaderboard id.
    public static class Social
    {
        static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.ContainsKey(board))
            {
                boards[board] = new List<long>();
            }
            boards[board].Add(score);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log(boards.Count == 0 ? "Leaderboards: no scores yet" : string.Join("\n", boards.Select(board => "Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderBy(s => s)))));
        }

        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) => callback(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(System.Action<bool> callback);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
