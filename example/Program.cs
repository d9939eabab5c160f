// The host's part, as the Unity editor and player would play it, on the engine stand-in in stubs/: it builds scene 0
// (the game) or scene 1 (the prototypes) in code, runs frames at a fixed step, reads typed commands, plays the animator
// controllers' and the menu buttons' part, and prints what the screen shows. Sprites and clips are blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Every frame advances the clock by this fixed 0.02 seconds, so one second of game time is 50
    /// frames.
    /// </summary>
    public const float Frame = 0.02f;
    const string Usage = "commands: click X Y | press X Y | release | key H | wait SECONDS | play | replay (X Y in pixels of the 800x450 screen, 0 0 bottom left)";
    /// <summary>
    /// Scene 1's fly, meat fly and swatter, in the order Show prints them; kept here so Show can
    /// still report one after Engine.Objects has dropped it as destroyed.
    /// </summary>
    static GameObject[] prototypes;

    static void Main(string[] args)
    {
        // UTF-8 so the Persian labels and AudioSource's ♪ lines print as written.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // The first argument picks the scene, 0 when none is given; a non-numeric one throws from
        // int.Parse.
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        Show();
        // Reads until end of input; each accepted command is followed by a print of the screen,
        // and any line Run rejects prints the usage instead.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (Run(line)) Show();
            else Console.WriteLine(Usage);
        }
    }

    public static void Start(int scene)
    {
        // Input is static and outlives a scene, so a button left held by an earlier Start, as the
        // tests call it repeatedly, is let go before the first frame.
        Input.mouseHeld = false;
        Engine.BuildScene = Build;
        // Load clears every object and coroutine and then calls Build through the hook, so the
        // hook must be set first.
        Engine.Load(scene);
        // One frame so every script has had Awake and Start before the first Show or command.
        Engine.Step(Frame);
    }

    /// <summary>Runs one typed command and the frames it takes; false when the line can't be read.</summary>
    public static bool Run(string line)
    {
        // Runs of spaces count as one separator; an empty line gives no words and falls to
        // default.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parses word i with a dot decimal whatever the culture; a missing word throws
        // IndexOutOfRangeException and a bad one FormatException, both turned into false below.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        // The menu commands exist only in scene 0; in scene 1 their guarded cases fail and they
        // reach default.
        bool game = SceneManager.GetActiveScene().buildIndex == 0;
        try
        {
            switch (words.FirstOrDefault())
            {
                case "click":
                    // A click spans two frames: this one sees the button go down at the point, and
                    // the Step after the switch sees it come up.
                    Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                    Input.mouseHeld = true;
                    Engine.Step(Frame);
                    Input.mouseHeld = false;
                    break;
                case "press":
                    // Unlike click, the button stays down for every later frame until release, so
                    // the swatter can be dragged.
                    Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                    Input.mouseHeld = true;
                    break;
                case "release": Input.mouseHeld = false; break;
                // The key lasts one frame, as Step clears it at its end. KeyCode has only H, so
                // any other name throws ArgumentException and the line is rejected.
                case "key": Input.keyPressed = Enum.Parse<KeyCode>(words[1], true); break;
                case "wait":
                    // One frame fewer than SECONDS / Frame, as the Step after the switch adds the
                    // last; rounding absorbs float error. wait 1 gives 50: 49 frames here plus
                    // one. wait 0.02, or 0, still runs that single frame.
                    for (int i = (int)Math.Round(Number(1) / Frame); i > 1; i--) Engine.Step(Frame);
                    break;
                // The menu buttons, as their OnClick would call them.
                case "play" when game:
                    GameManager.gameManager.StartGame();
                    CanvasManager.canvasManager.SwitchCanvas("GameMenu");
                    break;
                // The GameOverCanvas script sits on the GameOverMenu canvas object itself, where
                // Build put it.
                case "replay" when game: Get<GameOverCanvas>("GameOverMenu").ResetScene(); break;
                default: return false;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return false;
        }
        // Every accepted command, wait included, ends with one frame so its effect is in place
        // before Show prints.
        Engine.Step(Frame);
        return true;
    }

    static void Build(int scene)
    {
        // At z = -10 the camera puts World's points, taken 10 units in front of it, on the z = 0
        // plane.
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        if (scene == 1)
        {
            Prototypes();
            return;
        }
        // One object per menu with a CanvasGroup, whose alpha is what Visible reads; the order
        // matters, as menus[2] later carries the game-over script.
        var menus = new[] { "MainMenu", "GameMenu", "GameOverMenu" }.Select(name =>
        {
            var canvas = new GameObject(name);
            canvas.AddComponent<CanvasGroup>();
            return new CanvasManager.CanvasElement { name = name, canvas = canvas.AddComponent<Canvas>() };
        }).ToList();
        // CurrentCanvas names the menu to start on; the tests expect only MainMenu visible after
        // the first frame.
        new GameObject("CanvasManager").AddComponent<CanvasManager>().Set(new { canvasElements = menus, CurrentCanvas = "MainMenu" });
        Label("Title", "شروع بازی").gameObject.AddComponent<ConvertToFarsi>();

        // FlyVisual i takes colour i and a sprite named icon i, the names Show and the tests
        // print.
        var colors = new[] { new Color(1, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.3f), new Color(0.3f, 0.5f, 1) };
        // Set turns the anonymous waves into GameManager's own wave type. The tests show wave 0
        // starting at once, wave 1 on the first kill and wave 2 only on the third; the flies sit
        // at pixels (300, 225), (330, 225) and (600, 330).
        Sounds(new GameObject("GameManager"), "beep", "ticktock", "timer", "music").AddComponent<GameManager>().Set(new
        {
            TimerText = Label("Timer", ""),
            Timer_ = 30f,
            FlyVisuals = colors.Select((c, i) => new GameManager.FlyVisual { color = c, icon = new Sprite { name = "icon" + i } }).ToList(),
            Flies = new[] { (300, 225), (330, 225), (600, 330) }.Select((p, i) => Fly("Fly " + i, p.Item1, p.Item2)).ToList(),
            Waves = new[]
            {
                new { killCount = 0, addFlies = 1, flySpeed = 1f, respawnSpeed = 2f },
                new { killCount = 1, addFlies = 1, flySpeed = 1.5f, respawnSpeed = 2.5f },
                new { killCount = 3, addFlies = 1, flySpeed = 2f, respawnSpeed = 3f },
            },
            beep = new GameManager.WatchTick { sound = "beep", period = 5 },
            ticktock = new GameManager.WatchTick { sound = "ticktock", period = 10 },
        });

        // Component order is update order: SwatterAnimator runs after Swatter_2 each frame, so a
        // Hit trigger set in Swatter_2's Update is played that same frame.
        var swatter = Sounds(new GameObject("Swatter"), "Hit", "whoosh");
        swatter.AddComponent<Animator>();
        // Radius 0.5 world units is about 22 pixels at this camera's 45 pixels per unit.
        var swatter2 = swatter.AddComponent<Swatter_2>().Set(new { Radius = 0.5f });
        swatter.AddComponent<SwatterAnimator>();

        // The tests expect this object's position to equal the swatter's after a scoring swing.
        var popUp = new GameObject("ScorePopUp");
        popUp.AddComponent<Animator>();
        popUp.AddComponent<ScorePopUp>().Set(new
        {
            swatter = swatter2,
            text = Label("PopUpText", ""),
            scoreTitle = Label("Score", "0"),
            textColors = new[] { new Color(1, 1, 1), new Color(1, 0.9f, 0.2f), new Color(1, 0.6f, 0.1f), new Color(1, 0.3f, 0.1f), new Color(0.9f, 0.1f, 0.9f) },
            insectScore = 10,
        });

        // The strip starts empty; in the tests it reaches 1 when the counter reaches the full
        // score.
        var strip = new GameObject("Strip").AddComponent<Image>();
        strip.fillAmount = 0;
        // The game-over script and its clap and fail sounds go on the GameOverMenu canvas object,
        // so replay finds it by that name.
        Sounds(menus[2].canvas.gameObject, "clap", "fail").AddComponent<GameOverCanvas>().Set(new
        {
            VictoryTitle = Label("VictoryTitle", "شما برنده شدید!"),
            ScoreStrip = strip,
            ScoreCounter = Label("ScoreCounter", "0"),
            duration = 2f,
        });
    }

    static void Prototypes()
    {
        // Shared steering values for both fly prototypes, the field names spelled as the scripts
        // spell them.
        var steering = new { RotationSpeed = 5f, MovmentSpeed = 1f, Timer = 3f, rotationModifier = 90f };
        var fly = Box("Fly");
        fly.AddComponent<Fly>().Set(steering);

        var fly2 = Box("Fly_2");
        fly2.transform.position = World(100, 100);
        fly2.AddComponent<Animator>();
        // The query is lazy: the meat objects are created only when it is enumerated.
        var meats = new[] { (150, 350), (650, 350), (400, 80) }.Select((p, i) =>
        {
            var meat = new GameObject("meat " + i);
            meat.transform.position = World(p.Item1, p.Item2);
            return meat.transform;
        });
        // Set returns its target, so the steering values and the meat fly's own are applied in
        // turn.
        fly2.AddComponent<Fly_2>().Set(steering).Set(new { RespawnTimer = 2f, meats });

        var swatter = new GameObject("Swatter");
        // The swatter has no collider, so Show prints no life for it.
        swatter.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        swatter.AddComponent<Animator>();
        // With no Swatter_2 here, SwatterAnimator calls this script's Hit directly on each Hit
        // trigger.
        swatter.AddComponent<Swatter>().Set(new { MonementSpeed = 0.2f });
        swatter.AddComponent<SwatterAnimator>();
        prototypes = new[] { fly, fly2, swatter };
    }

    static GameObject Box(string name)
    {
        // The tests show the dragged swatter destroying layer 6 under it and sparing layer 0; the
        // 0.6-unit box is about 27 pixels wide.
        var box = new GameObject(name) { layer = 6 };
        box.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        return box;
    }

    static Fly_3 Fly(string name, float x, float y)
    {
        // The tests count each fly's Fly sound as it takes off and Flush as it is hit.
        var fly = Sounds(Box(name), "Fly", "Flush");
        fly.transform.position = World(x, y);
        var animator = fly.AddComponent<Animator>();
        // The controller's own defaults, until a wave sets them.
        animator.SetFloat("FlySpeed", 1);
        animator.SetFloat("DieSpeed", 1);
        fly.AddComponent<SetApplyRootMotion>();
        // All three renderers share the name "<fly> sprite", so Get by that name finds the first,
        // iconBack, as the anonymous object's members are evaluated in order.
        SpriteRenderer Sprite() => new GameObject(name + " sprite").AddComponent<SpriteRenderer>();
        var script = fly.AddComponent<Fly_3>().Set(new { animator, iconBack = Sprite(), stain = Sprite(), icon = Sprite() });
        // Added after Fly_3, so it updates after it each frame.
        fly.AddComponent<FlyAnimator>();
        return script;
    }

    static GameObject Sounds(GameObject owner, params string[] names)
    {
        // Only music plays on awake; each clip is a blank named after its sound, the name
        // AudioSource prints.
        var sounds = names.Select(n => new Sound { Name = n, AudioClip = new AudioClip { name = n }, Volume = 1, PlayOnAwake = n == "music" }).ToList();
        owner.AddComponent<SoundPlayer>().Set(new { Sounds = sounds });
        return owner;
    }

    static TextMeshProUGUI Label(string name, string text)
    {
        var label = new GameObject(name).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Pixel to world on the z = 0 plane: with half-height 5 and aspect 800/450, World(300, 225) =
    /// ((300/800 - 0.5) * 10 * 1.778, 0) ≈ (-2.22, 0, 0).
    /// </summary>
    public static Vector3 World(float x, float y) => Camera.main.ScreenToWorldPoint(new Vector3(x, y, 10));
    /// <summary>
    /// The first object with that name, throwing if there is none; a missing component gives null.
    /// </summary>
    public static T Get<T>(string name) => Engine.Objects.First(o => o.name == name).GetComponent<T>();
    public static string Text(string name) => Get<TextMeshProUGUI>(name).text;
    /// <summary>
    /// Objects whose CanvasGroup alpha is exactly 1; an object without one compares null with 1 and
    /// is left out.
    /// </summary>
    public static string Visible() => string.Join(", ", Engine.Objects.Where(o => o.GetComponent<CanvasGroup>()?.alpha == 1).Select(o => o.name));

    static string Place(Transform t)
    {
        // Inverts World between the screen corners' world points: x = -2.22 gives (-2.22 + 8.89) /
        // 17.78 * 800 ≈ 300.
        Vector3 low = World(0, 0), high = World(Screen.width, Screen.height);
        float x = (t.position.x - low.x) / (high.x - low.x) * Screen.width, y = (t.position.y - low.y) / (high.y - low.y) * Screen.height;
        return FormattableString.Invariant($"({x:0}, {y:0}) px, {t.rotation.eulerAngles.z:0}°");
    }
    /// <summary>
    /// Alpha is dropped and each channel truncated: 0.3 * 255 = 76.5 gives 76, so (1, 0.3, 0.3)
    /// prints #FF4C4C.
    /// </summary>
    static string Hex(Color c) => $"#{(int)(c.r * 255):X2}{(int)(c.g * 255):X2}{(int)(c.b * 255):X2}";
    static string Shown(string text) => "\"" + text.Replace("\n", "/") + "\"";

    /// <summary>Prints what the screen shows.</summary>
    public static void Show()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            foreach (var o in prototypes)
            {
                var box = o.GetComponent<BoxCollider2D>();
                // A box whose object has left Engine.Objects was destroyed; otherwise an enabled
                // box means alive.
                string life = box == null ? "" : !Engine.Objects.Contains(o) ? " destroyed," : box.enabled ? " alive," : " dead,";
                var fly2 = o.GetComponent<Fly_2>();
                string more = "";
                if (fly2 != null)
                {
                    // Reads Fly_2's private meat field by reflection and prints it as it stands.
                    more = ", heading for meat " + typeof(Fly_2).GetField("meat", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fly2);
                    // Fly_2's animator triggers only show.
                    var a = o.GetComponent<Animator>();
                    foreach (var trigger in new[] { "Die", "Fadeout", "Revive" }.Where(a.GetBool))
                    {
                        // Resetting a printed trigger makes it print once each time it is set, not
                        // on every later Show.
                        a.ResetTrigger(trigger);
                        more += ", " + trigger;
                    }
                }
                Console.WriteLine($"{o.name}:{life} at {Place(o.transform)}{more}");
            }
            return;
        }
        string visible = Visible();
        Console.WriteLine($"screen: {visible} | title {Shown(Text("Title"))} | timer {Text("Timer")} | score {Text("Score")}");
        var popUp = Get<Animator>("ScorePopUp");
        // Prints the pop-up once per PopUp trigger, then clears the trigger as a controller
        // transition would consume it.
        if (popUp.GetBool("PopUp"))
        {
            popUp.ResetTrigger("PopUp");
            var text = Get<TextMeshProUGUI>("PopUpText");
            Console.WriteLine($"pop-up {Shown(text.text)} {Hex(text.color)} at {Place(popUp.transform)}");
        }
        if (visible == "GameOverMenu")
        {
            var title = Get<TextMeshProUGUI>("VictoryTitle");
            var strip = Get<Image>("Strip");
            // A strip that GameOverCanvas deactivated prints hidden; the tests see that on a loss.
            string fill = strip.gameObject.activeSelf ? strip.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "hidden";
            Console.WriteLine($"game over: {Shown(title.text)} {Hex(title.color)} | counter {Text("ScoreCounter")} | strip {fill}");
        }
        Console.WriteLine("swatter at " + Place(Get<Transform>("Swatter")));
        foreach (var fly in Engine.Objects.Select(o => o.GetComponent<FlyAnimator>()).Where(f => f != null))
        {
            var a = fly.GetComponent<Animator>();
            var visual = fly.GetComponent<Fly_3>().flyVisual;
            // flyVisual is null until the fly is first given a look.
            string look = visual == null ? "no colour yet" : Hex(visual.color) + " " + visual.icon.name;
            Console.WriteLine(FormattableString.Invariant(
                $"{fly.gameObject.name}: {fly.state} at {Place(fly.transform)}, {look}, FlySpeed {a.GetFloat("FlySpeed")} DieSpeed {a.GetFloat("DieSpeed")} RandomFly {a.GetInteger("RandomFly")}"));
        }
    }
}

/// <summary>
/// Plays the fly's animator controller: it starts flying when Alive is set (StartState), dies on Die (DieState), stays
/// dying for 1/DieSpeed seconds, then flies again while Alive, or once Revive is set, else stays down. Its collider is
/// on only while it flies.
/// </summary>
public class FlyAnimator : MonoBehaviour
{
    /// <summary>
    /// down, flying or dying; Show prints it.
    /// </summary>
    public string state = "down";
    /// <summary>
    /// Seconds left of dying. Once it runs out it keeps falling, so from then on any frame with
    /// Alive or Revive set starts a flight at once.
    /// </summary>
    float dying;

    void Update()
    {
        var a = GetComponent<Animator>();
        if (state == "flying" && a.GetBool("Die"))
        {
            a.ResetTrigger("Die");
            state = "dying";
            // DieSpeed 2 gives 0.5 s, 25 frames; DieSpeed 0 gives infinity and the fly stays
            // dying.
            dying = 1 / a.GetFloat("DieSpeed");
            GetComponent<Fly_3>().DieState();
        }
        else if (state != "flying" && (dying -= Time.deltaTime) <= 0)
        {
            state = "down";
            if (a.GetBool("Alive") || a.GetBool("Revive"))
            {
                state = "flying";
                GetComponent<Fly_3>().StartState();
            }
        }
        // Set after the state change in the same Update, so the box follows the new state from
        // this frame on.
        GetComponent<BoxCollider2D>().enabled = state == "flying";
    }
}

/// <summary>
/// Plays the swatters' animator controllers: Swatter_2's Hit trigger starts a swing (HitState) that lands (Hit)
/// 1/SwatterSpeed seconds later; the prototype Swatter's Hit trigger calls its Hit, as the swing's animation event would.
/// </summary>
public class SwatterAnimator : MonoBehaviour
{
    /// <summary>
    /// Seconds until the swing lands; -1 when no swing is under way.
    /// </summary>
    float swing = -1;

    void Update()
    {
        var a = GetComponent<Animator>();
        var swatter2 = GetComponent<Swatter_2>();
        if (a.GetBool("Hit"))
        {
            a.ResetTrigger("Hit");
            if (swatter2 == null)
                GetComponent<Swatter>().Hit();
            else
            {
                swatter2.HitState();
                // SwatterSpeed 5 gives 0.2 s and, as counting starts next frame, Hit 10 frames
                // later; a new trigger mid-swing restarts the count, and SwatterSpeed 0 or unset
                // gives infinity, a swing that never lands.
                swing = 1 / a.GetFloat("SwatterSpeed");
            }
        }
        else if (swing > 0 && (swing -= Time.deltaTime) < 1e-4f)
        {
            swing = -1;
            swatter2.Hit();
        }
    }
}
