// Stand-in for Unity's UI components (UnityEngine.UI) and scene loading (UnityEngine.SceneManagement).
// They hold the values the scripts set; the host prints them and loads the scene asked for.
namespace UnityEngine.UI
{
    public sealed class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800.0f, 600.0f);
    }

    public sealed class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Button : Behaviour
    {
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public sealed class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // For the host: the scene asked for, loaded after the frame.
        public static string SceneToLoad;

        public static void LoadScene(string sceneName)
        {
            SceneToLoad = sceneName;
        }
    }
}

// The scripts import these namespaces and use nothing from them.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
    }
}
