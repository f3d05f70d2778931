// Stands in for the Unity engine, which is not on these machines: the camera, input, quitting,
// saved ints, resources, sprites, sound, UI text and scene loading that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        /// <summary>The scene's camera.</summary>
        public static Camera main => FrameLoop.Active<Camera>().FirstOrDefault();

        /// <summary>Orthographic, size 5 (half the view's height in units), on a 1920 x 1080 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            const float PixelsPerUnit = 1080 / 10f;
            var centre = transform.position;
            return new Vector3(960 + (position.x - centre.x) * PixelsPerUnit, 540 + (position.y - centre.y) * PixelsPerUnit, position.z - centre.z);
        }
    }

    public static class Input
    {
        /// <summary>Host addition: the keys held in this frame, as the host read them.</summary>
        public static string[] held = new string[0];

        public static bool GetKey(string name) => held.Contains(name);

        public static bool GetButton(string buttonName) => buttonName == "Jump" && GetKey("space");
    }

    public static class Application
    {
        /// <summary>Host addition: set by Quit; the host ends the run.</summary>
        public static bool quitting;

        public static void Quit() => quitting = true;
    }

    /// <summary>Ints kept in a small text file beside the program, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> saved;

        static Dictionary<string, int> Ints => saved ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Ints.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Ints[key] = value;

        public static void Save() => File.WriteAllLines(file, Ints.Select(pair => pair.Key + "=" + pair.Value));
    }

    /// <summary>Assets from Resources/ beside the program: a .png is a Sprite, a .wav an AudioClip, named by file.</summary>
    public static class Resources
    {
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Assets(Path.GetDirectoryName(path)).FirstOrDefault(a => a.name == Path.GetFileName(path));

        public static T[] LoadAll<T>(string path) where T : Object => Assets(path).OfType<T>().ToArray();

        static IEnumerable<Object> Assets(string folder)
        {
            foreach (var file in Directory.GetFiles(Path.Combine(root, folder)).OrderBy(f => f, StringComparer.Ordinal))
            {
                Object asset = Path.GetExtension(file) switch { ".png" => new Sprite(), ".wav" => new AudioClip(), _ => null };
                if (asset is null) continue;
                asset.name = Path.GetFileNameWithoutExtension(file);
                yield return asset;
            }
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
    }

    public class AudioSource : Component
    {
        /// <summary>No sound device here: the clip's name is printed instead.</summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Host addition: how to build each scene, registered by the host (Unity reads scene files).</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>Removes every object, then builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            FrameLoop.Unload();
            active.name = sceneName;
            builders[sceneName]();
        }
    }
}
