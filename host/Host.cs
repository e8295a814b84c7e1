/*
 * Drives the game from text commands. Main calls Start, prints the first screen, then reads
 * standard input line by line and prints Run's answer for each line. Start must come first: it
 * sets the data folder and platform, registers scenes and prefabs, asks for the Title scene and
 * runs one frame so that the load takes effect. Run turns a command into touches or a key that are
 * set for one Engine.Frame each, or into a count of frames. Screen then renders the live objects
 * as text and empties the list of shown ads.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part: loads the title scene, turns typed commands into touches and the back
/// key, runs the frames and prints what the screen shows.
/// </summary>
public static class Host
{
    /// <summary>The optional argument is the folder for Application.persistentDataPath.</summary>
    public static void Main(string[] args)
    {
        // With no argument the data folder keeps its default.
        Start(args.Length > 0 ? args[0] : null);
        System.Console.WriteLine(Screen());
        string line;
        while ((line = System.Console.ReadLine()) != null)
            System.Console.WriteLine(Run(line));
    }

    public static void Start(string dataPath)
    {
        if (dataPath != null)
            Application.persistentDataPath = dataPath;
        Application.platform = RuntimePlatform.Android;
        Scenes.Register();
        SceneManager.LoadScene("Title");
        // LoadScene only marks the scene as pending, so this frame is what builds Title and starts
        // its scripts.
        Engine.Frame();
    }

    /// <summary>tap NAME, drag DX DY, back, or wait SECONDS; returns the screen after it.</summary>
    public static string Run(string command)
    {
        string[] words = command.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // An empty or blank line has no first word, so it falls to default like any unknown word,
        // and the help text comes back without a screen.
        switch (words.FirstOrDefault())
        {
            case "tap":
                // Find gives the first live object with that exact name, so with duplicates the
                // one created earliest is tapped.
                GameObject target = GameObject.Find(words[1]);
                if (target == null)
                    return "nothing named " + words[1] + "\n" + Screen();
                // A tap is two frames at one point: Began in the first, Ended in the second.
                Finger(target.transform.position, TouchPhase.Began);
                Finger(target.transform.position, TouchPhase.Ended);
                break;
            case "drag":
                GameObject ship = GameObject.Find("Player");
                // If no Player is live, the drag starts at the origin.
                Vector3 from = ship == null ? new Vector3(0, 0) : ship.transform.position;
                float dx = Number(words[1]), dy = Number(words[2]);
                // A finger step no longer than the ship's own step keeps the ship under the finger.
                int steps = System.Math.Max(1, (int)System.Math.Ceiling(System.Math.Sqrt(dx * dx + dy * dy) / 0.19));
                Finger(from, TouchPhase.Began);
                // For drag 1 0, steps = ceil(1 / 0.19) = 6, so six Moved frames each go 1/6
                // further; a zero drag still gives one step.
                for (int i = 1; i <= steps; i++)
                    Finger(from + new Vector3(dx * i / steps, dy * i / steps), TouchPhase.Moved);
                Finger(from + new Vector3(dx, dy), TouchPhase.Ended);
                break;
            case "back":
                // Escape is down for this one frame only, so GetKeyDown does not see it again on
                // later frames.
                Input.keysDown = new[] { KeyCode.Escape };
                Engine.Frame();
                Input.keysDown = new KeyCode[0];
                break;
            case "wait":
                // Sixty frames make a second: wait 0.5 rounds to 30 frames, and zero or a negative
                // number runs none.
                for (int i = (int)System.Math.Round(Number(words[1]) * 60); i > 0; i--)
                    Engine.Frame();
                break;
            default:
                return "commands: tap NAME | drag DX DY | back | wait SECONDS";
        }
        return Screen();
    }

    static float Number(string word)
    {
        // The invariant culture makes "0.5" parse the same whatever the system locale is.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Finger(Vector2 position, TouchPhase phase)
    {
        // The touch lasts one frame, and touchCount is 0 again afterwards.
        Input.touches = new[] { new Touch { position = position, phase = phase } };
        Engine.Frame();
        Input.touches = new Touch[0];
    }

    /// <summary>The scene, every text, the shown sprites with their counts, the hp bars and the ads.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("== " + SceneManager.current + " ==\n");
        foreach (TextMesh text in Engine.Live<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text)))
            screen.Append(Path(text.gameObject) + ": " + text.text.Replace("\n", " | ") + "\n");
        var sprites = Engine.Live<SpriteRenderer>().Where(s => s.enabled).ToList();
        // Names are grouped, with the sorting layer and order added when the layer is not Default,
        // so three enabled sprites named Monster(Clone) show as "Monster(Clone) x3".
        string shown = string.Join(", ", sprites.Where(s => s.gameObject.name != "HpBar")
            .GroupBy(s => s.gameObject.name + (s.sortingLayerName == "Default" ? "" : " [" + s.sortingLayerName + " " + s.sortingOrder + "]"))
            .Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key));
        screen.Append("sprites: " + shown + "\n");
        string bars = string.Join(", ", sprites.Where(s => s.gameObject.name == "HpBar")
            .Select(s => s.transform.parent.gameObject.name + " " + s.transform.localScale.x.ToString("0.##", CultureInfo.InvariantCulture)));
        if (bars != "")
            screen.Append("hp: " + bars + "\n");
        if (MobileAds.shown.Count > 0)
            screen.Append("ads: " + string.Join(", ", MobileAds.shown) + "\n");
        // Clearing it here makes each screen list only the ads shown since the screen before.
        MobileAds.shown.Clear();
        return screen.ToString();
    }

    static string Path(GameObject o)
    {
        // Only the direct parent is named, not the whole chain.
        return o.transform.parent is null ? o.name : o.transform.parent.gameObject.name + "/" + o.name;
    }
}
