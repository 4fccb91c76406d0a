// The console player: it does the engine's part for the game's scripts. It builds each scene and
// prefab that the code asks for by name (the objects, components and inspector values that the
// code looks up, with blank art), loads "start", runs frames, and takes typed commands on
// standard input, one a line, until the input ends or the game quits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Scene builders by name, filled by Scenes and handed to Engine on each Start; the scene
    /// command checks names against this map, so an unknown name fails before any load is asked
    /// for.
    /// </summary>
    static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    /// <summary>
    /// The fewest words each command needs after its name; extra words are ignored, and tap and
    /// inspect read an optional index as their second word.
    /// </summary>
    static Dictionary<string, int> arguments = new Dictionary<string, int>
    {
        ["scene"] = 1, ["play"] = 2, ["tap"] = 1, ["drag"] = 4, ["key"] = 1, ["wait"] = 1, ["board"] = 0, ["inspect"] = 1, ["prefs"] = 0
    };

    public static void Main()
    {
        Start();
        string line;
        // Stops once a script sets Engine.quit or ReadLine returns null at the end of input; the
        // command being run still finishes, with its frame, before the check.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>Registers the scenes and prefabs, loads "start" and runs a frame.</summary>
    public static void Start()
    {
        // Reset clears the engine's scenes and prefabs along with every other setting, so both are
        // registered again on each Start; Player's own scene map keeps its entries and is
        // overwritten key by key.
        Engine.Reset();
        // Prefabs are built and kept out of the scene before any scene is loaded, so a scene
        // builder such as game's can take one with Resources.Load.
        Prefabs();
        Scenes();
        foreach (KeyValuePair<string, Action> scene in scenes)
        {
            Engine.RegisterScene(scene.Key, scene.Value);
        }
        // Load builds start and sends Awake at once; the Frame after it runs the Start messages
        // and the first FixedUpdate and Update.
        Engine.Load("start");
        Engine.Frame();
    }

    /// <summary>Runs one command, then one frame.</summary>
    public static void Do(string line)
    {
        // Runs of spaces count as one and a blank line does nothing, not even a frame; for example
        // "drag 3 4" has two of the four words drag needs and prints missing argument.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        if (!arguments.ContainsKey(a[0]))
        {
            Console.WriteLine("unknown command: " + a[0]);
            return;
        }
        if (a.Length - 1 < arguments[a[0]])
        {
            Console.WriteLine("missing argument: " + line);
            return;
        }
        // A failing command, such as a word that int.Parse rejects or an object not found, prints
        // only its message, and the frame below still runs.
        try
        {
            Run(a);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        Engine.Frame();
    }

    static void Run(string[] a)
    {
        switch (a[0])
        {
            case "scene":
                // Checked against Player's builders so a bad name throws here;
                // SceneManager.LoadScene only marks the scene pending, and it loads at the end of
                // the frame Do runs next.
                if (!scenes.ContainsKey(a[1])) throw new Exception("no scene: " + a[1]);
                SceneManager.LoadScene(a[1]);
                break;
            case "play":
                // Builds every world from the enum and takes the first whose Key equals the first
                // word; if none matches, the ?. below turns that into a missing level.
                World world = Enum.GetValues<World.Enum>().Select(World.getFromEnum).FirstOrDefault(w => w.Key() == a[1]);
                // Get returns null outside 1 to the world's level count, so "play key 0" fails
                // with no level.
                Level level = world?.Get(int.Parse(a[2]));
                if (level == null) throw new Exception("no level: " + a[1] + " " + a[2]);
                Intent.world = world;
                Intent.level_id = int.Parse(a[2]);
                Intent.level = level;
                SceneManager.LoadScene("game");
                break;
            case "tap":
                // An object with a Button gets its onClick listeners; any other object gets
                // OnMouseDown then OnMouseUp in the same step, with Input.GetMouseButtonUp(0) true
                // until the frame ends.
                GameObject go = Find(a[1], a.Length > 2 ? int.Parse(a[2]) : -1);
                if (go.GetComponent<Button>() != null)
                {
                    go.GetComponent<Button>().onClick.Invoke();
                }
                else
                {
                    Engine.Press(go);
                    Engine.Release(go);
                }
                break;
            case "drag":
                // The grid is indexed [x, y], and an empty cell throws, so a drag must start on a
                // jelly.
                Jelly jelly = Board()[int.Parse(a[1]), int.Parse(a[2])] ?? throw new Exception("no jelly at " + a[1] + " " + a[2]);
                Engine.Press(jelly.gameObject);
                // The target cell's local offset as Jelly computes it is added to the Board
                // object's position and turned into screen pixels by the main camera, so the
                // pointer sits over that cell.
                Vector3 target = new Vector3(Jelly.continuousXLocal(int.Parse(a[3])), Jelly.continuousYLocal(int.Parse(a[4])), 0);
                Input.mousePosition = Camera.main.WorldToScreenPoint(GameObject.Find("Board").transform.position + target);
                // This frame lets the held jelly see the moved pointer before the release; Do then
                // runs one more frame after it.
                Engine.Frame();
                Engine.Release(jelly.gameObject);
                break;
            case "key":
                if (a[1] != "escape") throw new Exception("unknown key: " + a[1]);
                // Only the key state is set; the frame Do runs next is the one in which
                // Input.GetKeyUp sees it.
                Engine.KeyUp(KeyCode.Escape);
                break;
            case "wait":
                // Each pass is one 0.02 s frame, starting at 0.02 because the frame Do runs
                // afterwards makes up the last step: "wait 0.1" gives about five frames in all,
                // and 0 or less runs only Do's frame.
                for (float t = 0.02f; t < float.Parse(a[1]); t += 0.02f) Engine.Frame();
                break;
            case "board":
                Jelly[,] grid = Board();
                // Row 7 is printed first, so the top line is the highest y; each line runs x from
                // 0 to 7.
                for (int y = 7; y >= 0; y--)
                {
                    Console.WriteLine(string.Concat(Enumerable.Range(0, 8).Select(x => Letter(grid[x, y]))));
                }
                break;
            case "inspect":
                foreach (Component c in Engine.Components(Find(a[1], a.Length > 2 ? int.Parse(a[2]) : -1)))
                {
                    Type t = c.GetType();
                    // Public fields and public properties, leaving out gameObject, transform and
                    // name, which Component and Object declare; arrays are spread out by Show.
                    IEnumerable<string> fields = t.GetFields().Select(f => f.Name + "=" + Show(f.GetValue(c)));
                    IEnumerable<string> properties = t.GetProperties().Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object))
                        .Select(p => p.Name + "=" + Show(p.GetValue(c)));
                    Console.WriteLine(t.Name + ": " + string.Join(", ", fields.Concat(properties)));
                }
                break;
            case "prefs":
                foreach (string pref in PlayerPrefs.All()) Console.WriteLine(pref);
                break;
        }
    }

    /// <summary>As GameObject.Find finds it, or the Nth active object of that name.</summary>
    static GameObject Find(string path, int n)
    {
        // Without an index this is GameObject.Find, which also follows a path "a/b"; with one, it
        // is the n-th active object of exactly that name in creation order, counted from 0, with
        // no paths.
        GameObject go = n < 0 ? GameObject.Find(path) : Engine.Live().Where(o => o.name == path).ElementAtOrDefault(n);
        return go ?? throw new Exception("no object: " + path + (n < 0 ? "" : " " + n));
    }

    /// <summary>The game's board: Party's grid, as the inspector's debug view shows it.</summary>
    static Jelly[,] Board()
    {
        // The first active Party; scenes other than game have none.
        Party party = UnityEngine.Object.FindObjectOfType<Party>() ?? throw new Exception("no board in this scene");
        // grid is private, so it is read by reflection; the array itself is returned, not a copy.
        return (Jelly[,])typeof(Party).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(party);
    }

    static string Letter(Jelly j)
    {
        if (j == null) return ".";
        // The jelly's type, as a number, picks one of the six characters; a frozen jelly prints in
        // lower case.
        string letter = "RBGYP?".Substring((int)j.type, 1);
        return j.GetFrozen() ? letter.ToLower() : letter;
    }

    static string Show(object value)
    {
        // Arrays are shown element by element, recursively, so an array field prints as its items
        // in brackets.
        if (value is Array array) return "[" + string.Join(", ", array.Cast<object>().Select(Show)) + "]";
        return value == null ? "null" : value.ToString();
    }

    static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, localPosition stays at zero under the parent; with no
        // parent the object is a root.
        go.transform.SetParent(parent, false);
        return go;
    }

    static void UIButton(string name, UnityAction onClick, Transform parent = null)
    {
        Make(name, parent).AddComponent<Button>().onClick.AddListener(onClick);
    }

    static Sprite Art(string name)
    {
        // Blank art that carries only a name, so inspect prints it by that name.
        return new Sprite { name = name };
    }

    static void MainCamera()
    {
        GameObject go = Make("Main Camera");
        go.transform.position = new Vector3(0, 0, -10);
        go.AddComponent<UnityEngine.Camera>();
        // Camera.main is the first active Camera, so in scenes that call this the drag command
        // maps cells through this one.
        MobileCamera mobile = go.AddComponent<MobileCamera>();
        mobile.width = 9;
        mobile.height = 16;
    }

    static void Analytics(bool logScreen = true)
    {
        GameObject go = Make("GoogleAnalytics");
        go.AddComponent<GoogleAnalyticsV4>();
        // The rate scene passes false and gets no LogScreen.
        if (logScreen) go.AddComponent<LogScreen>();
    }

    static void Back(string level)
    {
        Make("BackButton").AddComponent<BackButton>().level = level;
    }

    static void Home()
    {
        Make("HomeButton").AddComponent<HomeButton>();
    }

    static void Scenes()
    {
        scenes["start"] = () =>
        {
            MainCamera();
            GameObject loaders = Make("Loaders");
            loaders.AddComponent<LangChecker>();
            loaders.AddComponent<GPGLoader>();
            loaders.AddComponent<NotificationLoader>();
            loaders.AddComponent<AskToRate>();
            Analytics();
            GameObject play = Make("PlayButton");
            play.AddComponent<LevelSelectionButton>();
            play.AddComponent<ButtonPushable>();
            play.AddComponent<Animator>();
            Make("RulesButton").AddComponent<LoadRules>();
            Make("LanguageButton").AddComponent<GoSceneLanguage>();
            Make("CloudButton").AddComponent<LoadSaveShowPopup>();
            Make("LinkButton").AddComponent<HttpLink>().url = "https://example.com/";
            GameObject title = Make("Title");
            title.AddComponent<TextMesh>();
            title.AddComponent<LocalizedText>().key = "notificationtitle";
            title.AddComponent<MeshRenderer>();
            title.AddComponent<OrderedTextMesh>().SortingOrder = 5;
            Back(string.Empty);
        };
        scenes["lang_selector"] = () =>
        {
            LangSelector selector = Make("LangSelector").AddComponent<LangSelector>();
            // One button per .txt file in Resources under Application.dataPath, which Reset points
            // at the program's directory; each is named after its file without the extension, in
            // name order.
            foreach (string file in Directory.GetFiles(Application.dataPath + "/Resources", "*.txt").OrderBy(f => f))
            {
                string language = Path.GetFileNameWithoutExtension(file);
                // The foreach variable is new on each pass, so each button's lambda keeps its own
                // language.
                UIButton(language, () => selector.SetLanguage(language));
            }
            Back("start");
        };
        scenes["rules"] = () =>
        {
            Make("Rules").AddComponent<ContinueOnClick>();
            GameObject hand = Make("Hand");
            hand.AddComponent<Animator>();
            hand.AddComponent<AutoTrigger>().trigger = "Show";
        };
        // Both selection scenes share one builder that makes only the home and back buttons.
        scenes["level_selection"] = scenes["world_selection"] = () =>
        {
            Home();
            Back("start");
        };
        scenes["game"] = () =>
        {
            MainCamera();
            // An empty Board object whose position drag adds the cell offsets to.
            Make("Board");
            Transform canvas = Make("Canvas").transform;
            Make("LevelText", canvas).AddComponent<Text>();
            Make("DifficultyText", canvas).AddComponent<Text>();
            GameObject game = Make("Party");
            // Components added while a scene is built get no Awake until the build ends, so
            // MusicManager may come before the AudioSource it uses; all of them wake together in
            // Load.
            Party party = game.AddComponent<Party>();
            MusicManager music = game.AddComponent<MusicManager>();
            // Named clips, so each sound played prints a readable name.
            music.coin = new AudioClip { name = "coin" };
            music.ouwheep = new AudioClip { name = "ouwheep" };
            music.touched = new AudioClip { name = "touched" };
            game.AddComponent<AudioSource>();
            // These buttons call Party's methods directly, so "tap UndoButton" undoes without any
            // pointer input.
            UIButton("UndoButton", party.Undo, canvas);
            UIButton("SkipButton", party.OnSkipPressed, canvas);
            UIButton("HomeButton", party.OnClickHome, canvas);
            Analytics();
            GameObject bar = Make("ProgressBar");
            bar.AddComponent<ProgressBar>().speed = 0.02f;
            Make("Bar", bar.transform);
            // Resources.Load finds the prefab made in Prefabs, which Start registers before any
            // scene is built.
            Make("Next").AddComponent<NextButton>().askForMore = (GameObject)Resources.Load("AskForMore");
            Make("Replay").AddComponent<ReplayButton>();
            Back("level_selection");
        };
        scenes["world_end"] = () =>
        {
            Make("NextWorld").AddComponent<GoToNextWorld>();
            Home();
        };
        scenes["rate"] = () =>
        {
            GameObject canvas = Make("Canvas");
            RateScenes rate = canvas.AddComponent<RateScenes>();
            canvas.AddComponent<CanvasRate>();
            UIButton("FiveStars", rate.Rate5Stars, canvas.transform);
            UIButton("Later", rate.MaybeLater, canvas.transform);
            UIButton("Home", rate.ReturnToHome, canvas.transform);
            Analytics(false);
        };
        scenes["rated_thanks"] = Home;
        scenes["editor"] = () => Make("LevelEditor").AddComponent<LevelEditor>();
    }

    static void Prefabs()
    {
        // Each builder runs once while building is set, so no Awake is sent, and its object is
        // then taken out of the scene; Instantiate copies it.
        Engine.RegisterPrefab("Jelly", () =>
        {
            GameObject go = Make("Jelly");
            Jelly jelly = go.AddComponent<Jelly>();
            // Every public Sprite field of Jelly gets a blank sprite named after the field, so a
            // new sprite field is filled with no change here.
            foreach (FieldInfo sprite in typeof(Jelly).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            {
                sprite.SetValue(jelly, Art(sprite.Name));
            }
            jelly.bubblesColor = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<LineRenderer>();
            go.AddComponent<Animator>();
            // Children are copied with the prefab and keep their names; only the root of a copy
            // gets "(Clone)".
            Make("Selection", go.transform);
            Make("Frozen", go.transform);
            Make("FrozenBlur", go.transform);
            return go;
        });
        Engine.RegisterPrefab("Shadow", () =>
        {
            GameObject go = Make("Shadow");
            go.AddComponent<Animator>();
            return go;
        });
        Engine.RegisterPrefab("GameOverPanel", () =>
        {
            GameObject go = Make("GameOverPanel");
            Transform image = Make("Image", go.transform).transform;
            foreach (string button in new[] { "Share", "NextButton", "BackButton", "ReplayButton" })
            {
                // Listeners a script adds to a prefab's Button are not carried to copies, since
                // Button.Copy gives each copy an empty onClick.
                Make(button, image).AddComponent<Button>();
            }
            return go;
        });
        Engine.RegisterPrefab("YesNoDialog", () =>
        {
            GameObject go = Make("YesNoDialog");
            Transform image = Make("Image", go.transform).transform;
            Make("Text", image).AddComponent<Text>();
            Make("yes", image).AddComponent<Button>();
            Make("no", image).AddComponent<Button>();
            return go;
        });
        foreach (string helper in new[] { "FirstHelper", "SecondHelper", "ThirdHelper", "FourthHelper" })
        {
            // The foreach variable is captured per pass, so each builder makes an object with its
            // own helper name.
            Engine.RegisterPrefab(helper, () => Make(helper));
        }
        Engine.RegisterPrefab("AskForMore", () =>
        {
            GameObject go = Make("AskForMore");
            go.AddComponent<Animator>();
            Make("Close", go.transform).AddComponent<OutOnTouch>();
            return go;
        });
        Engine.RegisterPrefab("EditableBlock", () =>
        {
            GameObject go = Make("EditableBlock");
            // Six blank sprites in the order listed, with index 0 the one named empty.
            go.AddComponent<EditableBlock>().sprites = new[] { "empty", "red", "green", "blue", "yellow", "pink" }.Select(Art).ToArray();
            go.AddComponent<SpriteRenderer>();
            Make("Frozen", go.transform);
            return go;
        });
        Engine.RegisterPrefab("LoadSavePopup", () =>
        {
            GameObject go = Make("LoadSavePopup");
            go.AddComponent<Animator>();
            Make("Text", go.transform).AddComponent<TextMesh>();
            // Only the Save button sets the flag.
            Make("Save", go.transform).AddComponent<LoadSaveButton>().save = true;
            Make("Load", go.transform).AddComponent<LoadSaveButton>();
            Make("Close", go.transform).AddComponent<OutOnTouch>();
            return go;
        });
    }
}
