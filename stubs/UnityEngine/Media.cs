// Stand-in for Unity's sound, art, animation and immediate-mode GUI. Nothing is rendered or heard:
// clips, sprites and fonts are blank named placeholders, AudioSource and Animator remember what they
// were asked to play, and GUI keeps what OnGUI drew for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public sealed class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1.0f;
        public AudioClip clip;
        public bool loop;

        // For the host: the names of the clips played, oldest first.
        public List<string> Played = new List<string>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Played.Add(clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShotClip, float volumeScale)
        {
            Played.Add(oneShotClip?.name);
        }
    }

    public sealed class Animator : Behaviour
    {
        // For the host: the state last played.
        public string State { get; private set; }

        public void Play(string stateName)
        {
            State = stateName;
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public enum TextAnchor
    {
        MiddleLeft
    }

    public sealed class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
        }

        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    // What one GUI call drew: where on the screen (the scroll view's offset applied), what and how.
    public sealed class GUIDrawing
    {
        public string Kind;
        public Rect Position;
        public string Text;
    }

    public static class GUI
    {
        // For the host: what OnGUI drew in the frame, and text the player typed for the focused field.
        public static readonly List<GUIDrawing> Drawn = new List<GUIDrawing>();
        public static string TypedText;

        private static Vector2 __offsetM = Vector2.zero;
        private static string __nextControlNameM;
        private static string __focusedControlM;

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            __offsetM = new Vector2(position.x - viewRect.x, position.y - viewRect.y) - scrollPosition;
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            __offsetM = Vector2.zero;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Draw("Label", position, text);
        }

        public static void Box(Rect position, string text)
        {
            Draw("Box", position, text);
        }

        public static void SetNextControlName(string name)
        {
            __nextControlNameM = name;
        }

        public static void FocusControl(string name)
        {
            __focusedControlM = name;
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            if (TypedText != null && __nextControlNameM != null && __nextControlNameM == __focusedControlM)
            {
                text = TypedText.Length > maxLength ? TypedText.Substring(0, maxLength) : TypedText;
                TypedText = null;
            }
            __nextControlNameM = null;
            Draw("TextField", position, text);
            return text;
        }

        private static void Draw(string kind, Rect position, string text)
        {
            position.x += __offsetM.x;
            position.y += __offsetM.y;
            Drawn.Add(new GUIDrawing { Kind = kind, Position = position, Text = text });
        }
    }

    public sealed class TouchScreenKeyboard
    {
        public string text;

        public static bool isSupported { get { return false; } }
        public static bool visible { get { return false; } }

        public static TouchScreenKeyboard Open(string text)
        {
            return new TouchScreenKeyboard { text = text };
        }
    }
}
