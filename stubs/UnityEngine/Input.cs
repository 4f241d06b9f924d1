// Stand-in for Unity's input, GUI and maths types: only the members that the game's scripts and
// the host call. The host sets the touches, released keys and the pending click for a frame; the
// GUI records what each frame draws so the host can print it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
        public static Touch[] touches = new Touch[0];
        public static readonly List<KeyCode> released = new List<KeyCode>();

        public static int touchCount => touches.Length;

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default
    }

    public class TouchScreenKeyboard
    {
        /// <summary>The keyboard last opened, for the host to type into.</summary>
        public static TouchScreenKeyboard current;
        public string text;
        public bool active;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder = "")
        {
            current = new TouchScreenKeyboard { text = text, active = true };
            return current;
        }
    }

    public enum TextAnchor
    {
        MiddleCenter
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

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public Font font;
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

        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public static class GUI
    {
        /// <summary>What one frame drew: "button", "label" or "texture", where, and its text (a
        /// button with no text shows its style's texture name, a texture its name).</summary>
        public static readonly List<(string kind, Rect rect, string text)> drawn = new List<(string, Rect, string)>();
        /// <summary>Where the host clicks this frame, in GUI pixels from the top left.</summary>
        public static Vector2? click;
        public static GUISkin skin;

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawn.Add(("button", position, text != "" ? text : style.normal.background?.name));
            if (click.HasValue && position.Contains(click.Value))
            {
                click = null;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            drawn.Add(("label", position, text));
        }

        public static void DrawTexture(Rect position, Texture2D image)
        {
            drawn.Add(("texture", position, image.name));
        }
    }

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
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Abs(float f)
        {
            return f < 0f ? -f : f;
        }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static float value => (float)source.NextDouble();
    }
}
