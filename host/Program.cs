// The start: builds the assets, loads the Loading scene and reads one command a line from
// standard input until EOF, when the application quits. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    const float FrameTime = 1f / 60f;

    static void Main()
    {
        // Scenes loaded later through SceneManager are built by name from this handler; Loading is
        // built by hand below because nothing loads it. BuildAssets runs first because the Game
        // scene reads the layer lists it fills.
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        Scenes.BuildAssets();
        Scenes.Build("Loading");
        Engine.Frame(FrameTime);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most two parts, the command word and the rest, so "tap No
            // Thanks" gives "tap" and "No Thanks", and a button name may hold spaces.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped, so input may carry
            // comments.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            string argument = words.Length > 1 ? words[1] : string.Empty;
            // A number float.Parse rejects, or too few numbers after a command, gives a short
            // error. Any other exception is printed whole. In both cases reading goes on with the
            // next line.
            try
            {
                Run(words[0], argument);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("error: bad arguments for " + words[0]);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
        }
        // ReadLine gives null only at end of input, which ends the session.
        Engine.Quit();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on any locale. Bad text throws
    /// FormatException, which Main catches.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static void Run(string command, string argument)
    {
        string[] args = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "down":
            case "move":
                Vector2 position = new Vector2(Number(args[0]), Number(args[1]));
                // This is read before the touch list is replaced. As a result, down raises a press
                // only when no finger is already down, and move, or a second down, just moves the
                // single touch: "down 10 20" then "down 30 40" presses once and ends at (30, 40).
                bool pressed = Input.touches.Length > 0;
                Input.touches = new[] { new Touch { fingerId = 0, position = position } };
                if (command == "down" && !pressed) EventSystem.Pointer(true, new PointerEventData { pointerId = 0, position = position });
                break;
            case "up":
                if (Input.touches.Length == 0) break;
                // The pointer-up event takes the touch's position, saved before the list is
                // cleared. An up with no touch down does nothing.
                PointerEventData lift = new PointerEventData { pointerId = 0, position = Input.touches[0].position };
                Input.touches = new Touch[0];
                EventSystem.Pointer(false, lift);
                break;
            case "tap":
                Tap(argument);
                break;
            case "wait":
                // Seconds become whole 1/60 s frames, rounded: wait 0.5 runs 30 frames, wait 0.01
                // runs 1 (0.6 rounds up), and wait 0.005 runs none.
                for (int frames = (int)Math.Round(Number(args[0]) / FrameTime); frames > 0; frames--) Engine.Frame(FrameTime);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("error: unknown command " + command);
                break;
        }
    }

    /// <summary>Shown: active in the hierarchy and not scaled to zero anywhere above.</summary>
    static bool Shown(Transform t)
    {
        // Checking activeSelf on each ancestor gives the same answer as activeInHierarchy. A zero
        // x or y scale on any ancestor also hides the whole branch.
        for (; t != null; t = t.parent)
            if (!t.gameObject.activeSelf || t.localScale.x == 0 || t.localScale.y == 0) return false;
        return true;
    }

    /// <summary>
    /// Yields a transform and then its whole subtree depth-first: each parent comes before its
    /// children, and children come in index order. Tap and Show both list objects in this order.
    /// </summary>
    static System.Collections.Generic.IEnumerable<Transform> All(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (Transform child in All(t.GetChild(i))) yield return child;
    }

    static void Tap(string name)
    {
        // Only the first matching button in this order is clicked, by invoking onClick directly
        // with no pointer events. A button counts when it is enabled, interactable and active in
        // the hierarchy, even if it is scaled to zero.
        foreach (Transform t in Engine.Roots().SelectMany(r => All(r.transform)))
        {
            Button button = t.GetComponent<Button>();
            if (button == null || !button.enabled || !button.interactable || !t.gameObject.activeInHierarchy) continue;
            // A button matches by its own object name or by the text of any active TextMeshProUGUI
            // on it or beneath it. So "tap Accept" finds the Accept button by name, and "tap In
            // use" finds a shop item button through its check mark's label.
            if (t.name == name || All(t).Any(c => c.gameObject.activeInHierarchy && c.GetComponent<TextMeshProUGUI>()?.text == name))
            {
                button.onClick.Invoke();
                return;
            }
        }
        Console.WriteLine("error: no button " + name);
    }

    static void Show()
    {
        Console.WriteLine("--- screen");
        // Only objects that pass Shown are printed, in the same depth-first order Tap searches. An
        // object may print more than one line.
        foreach (Transform t in Engine.Roots().SelectMany(r => All(r.transform)).Where(Shown))
        {
            Button button = t.GetComponent<Button>();
            TextMeshProUGUI text = t.GetComponent<TextMeshProUGUI>();
            global::Dialog dialog = t.GetComponent<global::Dialog>();
            Image image = t.GetComponent<Image>();
            if (dialog != null) Console.WriteLine("dialog " + t.name);
            // Buttons print as [name], with (disabled) when not interactable and the sprite's name
            // when one is set, such as [Sound] (SoundOn). The Image is read from the button's own
            // object, which is where Scenes.Btn puts it.
            if (button != null)
                Console.WriteLine("[" + t.name + "]" + (button.interactable ? "" : " (disabled)") + (image.sprite != null ? " (" + image.sprite.name + ")" : ""));
            // Non-empty text prints as "name: text", with newlines written as \n so each entry
            // stays on one line. Failing that, an enabled image that is not a button prints its
            // colour when the printed form of that colour differs from white's.
            if (text != null && text.text != string.Empty) Console.WriteLine(t.name + ": " + text.text.Replace("\n", "\\n"));
            else if (image != null && button == null && image.enabled && image.color.ToString() != Color.white.ToString()) Console.WriteLine(t.name + ": " + image.color);
        }
        if (Climber.Instance)
            Console.WriteLine("climber " + Climber.Instance.name + " at " + Climber.Instance.transform.position + " " + Climber.Instance.CurrentClimbState + (Climber.Instance.Alive ? "" : " dead"));
        Console.WriteLine("---");
    }
}
