/*
 * Runs the game's scripts with no engine: it builds a scene, calls Awake and Start on its scripts,
 * then steps a fixed 30-frames-per-second clock in which each frame calls Update, resumes due
 * coroutines and calls OnGUI. Run turns text commands into handler calls, touches, one-frame key
 * presses, typed text or waits, most of them followed by frames. Show renders as text the enabled
 * canvases, the last frame's GUI drawings and the sounds played. Input, GUI, Time and SceneManager
 * are static state shared with the scripts: input is set before a frame and cleared after it, and
 * a scene a script asked for loads once the frame ends.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Unity's part: loads a scene, calls its scripts frame by frame on game time, takes the player's
// commands and prints what the screen shows.
public sealed class Game
{
    public const int FRAMES_PER_SECOND = 30;

    public const string COMMANDS = "Commands, one a line:\n"
        + "  press Script.Method    a button: calls that public handler of the current scene's script\n"
        + "  tap X Y                a touch at screen pixel X, Y (from the bottom left)\n"
        + "  drag X1 Y1 X2 Y2       a touch that moves from the first point to the second\n"
        + "  key NAME               a key down for one frame (Escape is Android's Back)\n"
        + "  type TEXT              text typed into the focused GUI text field\n"
        + "  slide VALUE            the sound volume slider moved to VALUE\n"
        + "  wait SECONDS           frames for that much game time\n"
        + "  show                   what the screen shows\n"
        + "  quit";

    /// <summary>
    /// A drag takes DRAG_FRAMES Moved frames plus one Began and one Ended frame, seven in all; a
    /// tap takes two.
    /// </summary>
    private const int DRAG_FRAMES = 5;

    public Scene Scene { get; private set; }
    public bool Ended { get; private set; }

    public Game()
    {
        // Quit only sets Ended; CallEach and Wait check it, so no further scripts are called and
        // any wait stops.
        Application.QuitRequested += () => Ended = true;
        Load(Common_StaticData.Levels.MAIN_MENU);
    }

    public T Script<T>() where T : MonoBehaviour
    {
        return Scene.Scripts.OfType<T>().First();
    }

    // Runs one command line; false when the line is not a command.
    public bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : string.Empty;
        // Every word after the command is parsed as a number, with NaN for words that are not, so
        // the count picks the case: "press MM_TransitionHandler.NewGame" gives one NaN and matches
        // ("press", 1), while "tap 48 2192" gives two numbers.
        float[] numbers = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : float.NaN).ToArray();
        switch ((words.Length > 0 ? words[0] : string.Empty, numbers.Length))
        {
            case ("press", 1):
                return Press(argument);
            case ("tap", 2):
                Touch(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[0], numbers[1]));
                return true;
            case ("drag", 4):
                Touch(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]));
                return true;
            // Key names match case-insensitively; Frame clears KeysDown at its end, so the key is
            // down for exactly this one frame.
            case ("key", 1) when Enum.TryParse(argument, true, out KeyCode key):
                Input.KeysDown.Add(key);
                Frame();
                return true;
            case ("type", _):
                // The focused GUI text field takes this text during the frame's OnGUI; the whole
                // argument is kept, spaces included.
                GUI.TypedText = argument;
                Frame();
                return true;
            case ("slide", 1) when Scene.Scripts.OfType<Common_SoundsButtonsHandler>().Any():
                Script<Common_SoundsButtonsHandler>().soundsVolumeSliderM.value = numbers[0];
                Script<Common_SoundsButtonsHandler>().UpdateSoundsVolume();
                Frame();
                return true;
            case ("wait", 1):
                Wait(numbers[0]);
                return true;
            case ("show", 0):
                Console.Write(Show());
                // Clearing Played after printing makes the next show list only the sounds played
                // since this one.
                Script<Common_SoundsHandler>().soundsSourceM.Played.Clear();
                return true;
            case ("quit", 0):
                Ended = true;
                return true;
        }
        return false;
    }

    // Calls Script.Method of the current scene, then runs a frame; false when there is no such handler.
    public bool Press(string handler)
    {
        string[] names = handler.Split('.');
        MonoBehaviour script = Scene.Scripts.FirstOrDefault(candidate => candidate.GetType().Name == names[0]);
        // Only a handler name of exactly two parts that names a public parameterless instance
        // method counts; a missing script leaves method null.
        MethodInfo method = names.Length == 2 ? script?.GetType().GetMethod(names[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes) : null;
        if (method == null)
        {
            return false;
        }
        Call(script, method);
        Frame();
        return true;
    }

    public void Wait(float seconds)
    {
        // Seconds round to whole frames: 0.6 s gives 18 frames, 0.01 s gives none; the loop stops
        // early once the game has ended.
        for (int frame = (int)Math.Round(seconds * FRAMES_PER_SECOND); frame > 0 && !Ended; frame--)
        {
            Frame();
        }
    }

    // A touch that begins at one point, moves to the other over a few frames if they differ, and ends.
    public void Touch(Vector2 from, Vector2 to)
    {
        int moves = from == to ? 0 : DRAG_FRAMES;
        Vector2 position = from;
        for (int step = 0; step <= moves + 1; step++)
        {
            // Traced for a drag from (0, 0) to (100, 0): Began at (0, 0), Moved at x 20, 40, 60,
            // 80 and 100, then Ended at (100, 0) with zero delta; a tap gives Began and Ended at
            // one point.
            Vector2 next = step == 0 ? from : (step > moves ? to : from + (to - from) * (step / (float)moves));
            TouchPhase phase = step == 0 ? TouchPhase.Began : (step > moves ? TouchPhase.Ended : TouchPhase.Moved);
            Input.touches = new[] { new Touch { position = next, deltaPosition = next - position, deltaTime = 1.0f / FRAMES_PER_SECOND, phase = phase } };
            position = next;
            Frame();
        }
    }

    // One frame: Update, the coroutines that are due, OnGUI; then the scene asked for, if any.
    public void Frame()
    {
        // Time advances before Update, so coroutine wake times are compared against this frame's
        // time.
        Time.deltaTime = 1.0f / FRAMES_PER_SECOND;
        Time.time += Time.deltaTime;
        CallEach("Update");
        foreach (MonoBehaviour script in Scene.Scripts)
        {
            script.RunDueCoroutines();
        }
        GUI.Drawn.Clear();
        CallEach("OnGUI");
        Input.touches = new Touch[0];
        Input.KeysDown.Clear();
        // The requested scene loads after the whole frame, so the old scene's scripts finish it;
        // the new scene's Awake and Start run within this same call.
        if (SceneManager.SceneToLoad != null)
        {
            Load(SceneManager.SceneToLoad);
        }
    }

    private void Load(string name)
    {
        // Clearing first keeps a LoadScene made during the new scene's Awake or Start for the end
        // of the next frame.
        SceneManager.SceneToLoad = null;
        Scene = global::Scene.Build(name);
        Debug.Log("scene: " + name);
        CallEach("Awake");
        CallEach("Start");
    }

    // Calls that method of each script of the scene, until the application quits.
    private void CallEach(string methodName)
    {
        // TakeWhile checks Ended before each script, so after a quit the remaining scripts are not
        // called.
        foreach (MonoBehaviour script in Scene.Scripts.TakeWhile(_ => !Ended))
        {
            // Non-public methods count too, and only the parameterless overload is taken; a script
            // without the method gets null, which Call skips.
            Call(script, script.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes));
        }
    }

    private static void Call(MonoBehaviour script, MethodInfo method)
    {
        try
        {
            method?.Invoke(script, null);
        }
        catch (TargetInvocationException exception)
        {
            // Rethrowing the inner exception with its captured stack trace surfaces the script's
            // own exception instead of the reflection wrapper.
            ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
        }
    }

    // What the screen shows: the enabled canvases with what is on them, what OnGUI drew, the sounds
    // played (the show command then forgets them).
    public string Show()
    {
        StringBuilder screen = new StringBuilder("== " + Scene.Name + " ==\n");
        foreach (GameObject root in Scene.Roots.Where(root => root.GetComponent<Canvas>()?.enabled == true))
        {
            screen.AppendLine("[" + root.name + "] " + root.GetComponent<CanvasScaler>().referenceResolution);
            ShowChildren(screen, root.transform, "  ");
        }
        // Boxes are left out; the other drawings group into rows by y and sort by x, a text field
        // bracketed with an underscore as caret, as in "gui y=580: 1 | [Ada_] | 1".
        foreach (IGrouping<float, GUIDrawing> row in GUI.Drawn.Where(drawing => drawing.Kind != "Box").GroupBy(drawing => drawing.Position.y))
        {
            screen.AppendLine("  gui y=" + row.Key + ": " + string.Join(" | ", row.OrderBy(drawing => drawing.Position.x)
                .Select(drawing => drawing.Kind == "TextField" ? "[" + drawing.Text + "_]" : drawing.Text)));
        }
        SP_GameManager manager = Scene.Scripts.OfType<SP_GameManager>().FirstOrDefault();
        if (manager != null)
        {
            screen.AppendLine("  lives: " + manager.gameLivesIconsM.Count(icon => icon.transform.localScale != Vector3.zero));
        }
        screen.AppendLine("  sounds: " + string.Join(", ", Script<Common_SoundsHandler>().soundsSourceM.Played));
        return screen.ToString();
    }

    private static void ShowChildren(StringBuilder screen, Transform parent, string indent)
    {
        foreach (Transform child in parent.Children)
        {
            GameObject item = child.gameObject;
            Animator animator = item.GetComponent<Animator>();
            bool placed = item.name.EndsWith("_GeneratedImage");
            // Skipped: items hidden by zero scale or parked at NO_COORDS unless an animator has
            // played a state on them, Text items under a button, whose text the button's line
            // shows, and empty Text items.
            if ((child.localScale == Vector3.zero || child.localPosition == (Vector3)Common_StaticData.MiscellaneousGameSizes.NO_COORDS) && animator?.State == null
                || item.GetComponent<Text>() != null && (child.parent.gameObject.GetComponent<Button>() != null || item.GetComponent<Text>().text.Length == 0))
            {
                continue;
            }
            StringBuilder line = new StringBuilder(indent + item.name);
            Button button = item.GetComponent<Button>();
            // Searched in children too, so a button's line carries its child label; the text is
            // printed only for buttons and Text items.
            Text text = item.GetComponentInChildren<Text>();
            Image image = item.GetComponent<Image>();
            if (text?.text.Length > 0 && (button != null || item.GetComponent<Text>() != null))
            {
                line.Append(": " + text.text.Replace("\n", " / "));
            }
            if (button != null && !button.enabled || item.GetComponent<Slider>()?.enabled == false)
            {
                line.Append(" (off)");
            }
            if (image?.sprite != null)
            {
                line.Append(" sprite=" + image.sprite.name);
            }
            // Only a colour whose red, green or blue differs from 1 is printed; alpha is ignored.
            if (image != null && (image.color.r != 1.0f || image.color.g != 1.0f || image.color.b != 1.0f))
            {
                line.Append(" color=" + image.color);
            }
            if (item.GetComponent<Slider>() != null)
            {
                line.Append(" value=" + item.GetComponent<Slider>().value);
            }
            if (placed || animator?.State != null)
            {
                line.Append(" at " + (Vector2)child.localPosition);
            }
            if (child.localRotation.eulerAngles != Vector3.zero)
            {
                // The angle keeps at most two decimals, as in "rotation z=17.49".
                line.Append(" rotation z=" + child.localRotation.eulerAngles.z.ToString("0.##", CultureInfo.InvariantCulture));
            }
            if (animator?.State != null)
            {
                line.Append(" animation=" + animator.State);
            }
            if (item.name.EndsWith("RadarSearchLine"))
            {
                line.Append(" x=" + child.GetComponent<RectTransform>().anchoredPosition.x.ToString("0", CultureInfo.InvariantCulture));
            }
            screen.AppendLine(line.ToString());
            ShowChildren(screen, child, indent + "  ");
        }
    }
}
