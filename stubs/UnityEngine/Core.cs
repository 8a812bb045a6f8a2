// Stand-in for the Unity engine: input, time, application, logging, random numbers, cameras, sprites,
// coroutine waits, scene loading and the inspector attributes that the scripts use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, A, C, D, R, S, V, W, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    /// <summary>
    /// The host sets what is held for each frame.
    /// </summary>
    public static class Input
    {
        public static HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        public static bool[] MouseButtonsHeld = new bool[3];
        public static Vector3 mousePosition;
        internal static HashSet<KeyCode> previous = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return KeysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysHeld.Contains(key) && !previous.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return MouseButtonsHeld[button];
        }
    }

    /// <summary>
    /// A fixed step, so runs repeat exactly.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Always 0.02 here. In Unity, deltaTime is the measured length of the last frame and
        /// varies.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)Engine.Now; } }
    }

    public static class Application
    {
        public static string version = "";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".local", "share", "TilePuzzle");

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run draws the same numbers, whereas Unity seeds its generator
        /// differently on each run.
        /// </summary>
        private static System.Random random = new System.Random(0);

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return Engine.MainCamera(); } }

        // The stand-in's screen is measured in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Returned unchanged, whereas Unity maps screen pixels through this camera's
            // projection.
            return position;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Unity's Sprite has no public constructor; sprites there come from Sprite.Create or from
        /// assets.
        /// </summary>
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Coroutine { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        private void Awake()
        {
            current = this;
        }

        // Clicks that reach the game are clicks on the level, not on the UI.
        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public Image image;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public string text;
        public OnValidateInput onValidateInput;
    }
}
