// The host's part, the engine's side that the stand-in leaves out, and no more: builds the game's
// scenes in code from the scripts in src/, runs their frames through the UnityEngine stand-in and
// plays them from typed input, printing what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Step length passed to Engine.Step for every frame. At 0.02 s, 50 frames make one simulated
    /// second, so the status line printed every 50th frame comes once per second.
    /// </summary>
    public const float Frame = 0.02f;
    public static string Scene;
    /// <summary>
    /// Counts of the Pulse and AntiPulse events from the level's StatusManager. Load resets them to
    /// zero.
    /// </summary>
    public static int Pulses, Missed;
    /// <summary>
    /// Frames run since the last Load. Status turns this into seconds: for example, 150 frames ×
    /// 0.02 gives "3.0s".
    /// </summary>
    static int frames;
    /// <summary>
    /// Set only in the menu and gameover scenes. In any other scene, a "click" line falls through
    /// to the number parse and is reported as unreadable.
    /// </summary>
    static MenuController menu;
    /// <summary>
    /// The StatusManager whose events are hooked up. Load clears it, so the next scene's manager is
    /// subscribed once, on the first frame after a load where StatusManager.Instance is not null.
    /// </summary>
    static StatusManager counted;

    public static void Main(string[] args)
    {
        // With no argument, play starts at the menu.
        Load(args.Length > 0 ? args[0] : "menu");
        string line;
        // Play stops at the end of input, or once Engine.Quit is set, which Application.Quit does.
        while (!Engine.Quit && (line = Console.ReadLine()) != null) {
            Play(line);
        }
    }

    // One line of input: "click ChangeScene NAME" or "click Exit" on the menu's buttons, or a frame
    // count, the axes held for those frames (Horizontal2=-1) and the buttons and keys that go down
    // on the first of them.
    public static void Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Input is cleared on every line, so axes are held only for the frames of the line that
        // names them. A blank line just lets them go and runs no frame.
        Input.Axes.Clear();
        Input.Down.Clear();
        if (words.Length == 0) {
            return;
        }
        // Exit runs no frame. The loop in Main checks Engine.Quit before it reads the next line.
        if (words[0] == "click" && menu != null && words.Length == 2 && words[1] == "Exit") {
            menu.Exit();
            return;
        }
        if (words[0] == "click" && menu != null && words.Length == 3 && words[1] == "ChangeScene") {
            menu.ChangeScene(words[2]);
            // One frame is run so that a load the click asked for is returned by Engine.Step at
            // the end of that frame and built at once.
            Run(1);
            return;
        }
        // The first word must be a frame count of 0 or more. "0" sets the input but runs nothing,
        // and the next line clears it again.
        if (!int.TryParse(words[0], out int count) || count < 0) {
            Console.Error.WriteLine("can't read: " + line);
            return;
        }
        foreach (string word in words.Skip(1)) {
            string[] axis = word.Split('=');
            // A word without "=" is a button or key name that goes down on the first frame only.
            if (axis.Length == 1) {
                Input.Down.Add(word);
            } else if (axis.Length == 2 && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
                Input.Axes[axis[0]] = value;
            } else {
                Console.Error.WriteLine("can't read: " + line);
                return;
            }
        }
        Run(count);
    }

    static void Run(int count)
    {
        // Stops partway through the count if a script quits the game.
        for (int i = 0; i < count && !Engine.Quit; i++) {
            string next = Engine.Step(Frame);
            // Buttons and keys count as down for one frame only, while axes stay held for the rest
            // of the count.
            Input.Down.Clear();
            if (counted == null && StatusManager.Instance != null) {
                counted = StatusManager.Instance;
                counted.Pulse += () => Pulses++;
                counted.AntiPulse += () => Missed++;
            }
            // A load from inside a frame rebuilds the scene at once. Any frames left in the count
            // then run in the new scene, with the frame counter back at zero.
            if (next != null) {
                Load(next);
            } else if (++frames % 50 == 0) {
                Console.WriteLine(Status());
            }
        }
    }

    static string Status()
    {
        // Builds one line, "[time scene]" followed by parts joined with " | ", showing only
        // objects whose GameObject is active.
        var s = new List<string> { $"[{frames * Frame:0.0}s {Scene}]" };
        if (counted != null) {
            // "LONG BEEP" shows while the manager's AudioSource is playing.
            s.Add($"pulses {Pulses} missed {Missed}" + (counted.AS.isPlaying ? " LONG BEEP" : ""));
        }
        foreach (IInteractionObject m in Engine.Live<IInteractionObject>()) {
            // Reads a public field named timeLeft by reflection. Interaction objects whose type
            // has no such field are left out of the line.
            object time = m.GetType().GetField("timeLeft")?.GetValue(m);
            if (time != null) {
                s.Add($"{m.gameObject.name} {time:0.0}s {(m.Active() ? "on" : "OFF")}" + (m is GenericIObjectConsumer c ? " needs " + c.RequiredRessource : ""));
            }
        }
        foreach (PlayerController p in Engine.Live<PlayerController>()) {
            RessourceScript held = p.GetComponentInChildren<RessourceScript>();
            // The cast to Vector2 drops z and prints x and y to two decimals.
            s.Add($"{p.gameObject.name} at {(Vector2)p.transform.position} holds {(held == null ? "nothing" : held.Ressource)}"
                + (p.onGround ? " ground" : " air") + (p.GetComponent<Animator>().GetBool("onladder") ? " ladder" : ""));
        }
        // Only active ladders are named, so the tutorial's two ladders appear only after something
        // switches them on.
        s.AddRange(Engine.Live<LadderController>().Select(l => l.gameObject.name));
        foreach (PulsingSpotlight l in Engine.Live<PulsingSpotlight>()) {
            s.Add($"light {l.Status} {l.GetComponent<Light>().intensity:0.00}");
        }
        foreach (FloorScript f in Engine.Live<FloorScript>()) {
            s.Add($"floor {f.GetComponent<SpriteRenderer>().color}");
        }
        List<MonitorDot> dots = Engine.Live<MonitorDot>();
        if (dots.Count > 0) {
            // The last dot in Engine's object list is the one made most recently, since new
            // GameObjects are appended.
            s.Add($"ECG {dots.Count} dots, newest at {dots[^1].transform.localPosition.y:0.00}");
        }
        s.AddRange(Engine.Live<Text>().Select(t => $"\"{t.text}\""));
        return string.Join(" | ", s);
    }

    // Builds a scene, as the engine loads one: what the last scene left is gone first.
    public static void Load(string scene)
    {
        // Clears the old scene before any counters reset, so components of the old scene get
        // OnDestroy while the host still shows the old scene name.
        Engine.Clear();
        Scene = scene;
        Pulses = Missed = frames = 0;
        counted = null;
        menu = null;
        Console.WriteLine("== scene " + scene);
        // Both names build the same level. The tutorial also adds the TutorialScript and switches
        // some parts off.
        if (scene == "heart" || scene == "tutorial") {
            Level(scene == "tutorial");
        } else if (scene == "menu") {
            menu = Make("Menu").AddComponent<MenuController>();
            Make("Title").AddComponent<Text>().text = "Buttons: ChangeScene heart, ChangeScene tutorial, Exit";
        } else if (scene == "gameover") {
            menu = Make("Menu").AddComponent<MenuController>();
            GameObject text = Make("GameOver");
            text.AddComponent<Text>().text = "Game over";
            // Lines GameOverText can choose from for the game-over message.
            text.AddComponent<GameOverText>().OhNoezes = new List<string> { "The heart stopped.", "Nobody kept it alive.", "Flatline." };
        } else {
            Console.Error.WriteLine("no scene named " + scene);
        }
    }

    static void Level(bool tutorial)
    {
        var heart = Make("StatusManager").AddComponent<StatusManager>();
        heart.AS = heart.gameObject.AddComponent<AudioSource>();
        heart.PulseFrequencyPerSecond = 60;
        var game = Make("GameController").AddComponent<GameController>();
        game.RequiredBeatsToWin = 60;
        game.PulsesToMiss = 10;
        game.NextScene = "menu";
        game.GameOverScene = "gameover";

        // Centred at y -0.5 with a height of 1, the floor's top is at y 0, and its width of 30
        // spans x -15 to 15.
        GameObject floor = Make("Floor", 0, -0.5f, "ground");
        Box(floor, 30, 1, false);
        floor.AddComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
        var pulsing = floor.AddComponent<FloorScript>();
        pulsing.PulseColor = new Color(1, 0.2f, 0.2f);
        pulsing.regeneratingTime = 1.2f;
        // Centred at (9, 3.75) with a height of 0.5, the upper floor's top is at y 4.0, and it
        // spans x 4 to 14. Ladders at x 5 and 13 fall inside it.
        BoxCollider2D upper = Box(Make("UpperFloor", 9, 3.75f, "ground"), 10, 0.5f, false);
        LadderController ladderA = Ladder("LadderA", 5, upper), ladderB = Ladder("LadderB", 13, upper);
        // Ids "" and "2" give the objects the names Player1 and Player2.
        Player("", -9.5f);
        Player("2", -3.5f);

        GameObject resource = Make("Ressource", 0, 0, "Ressource");
        resource.AddComponent<SpriteRenderer>();
        // The first CircleCollider2D keeps the default radius of 0.5 and is solid, so physics
        // lands the ball on floors. The one that Circle adds is a radius-1 trigger for overlaps.
        resource.AddComponent<Rigidbody2D>();
        resource.AddComponent<CircleCollider2D>();
        Circle(resource, 1, true);
        var template = resource.AddComponent<RessourceScript>();
        // Taking the template out of the scene leaves it inactive, so only the copies the
        // dispensers make take part in frames.
        Engine.MakePrefab(resource);
        // Each dispenser gets its own ball kind and the same template.
        foreach (var (name, x, kind) in new[] { ("RedDispenser", -8f, Ressource.RedBalls), ("BlueDispenser", -5f, Ressource.BlueBalls) }) {
            var dispenser = Machine<GenericIObjectDispenser>(name, x, 1);
            dispenser.Ressource = kind;
            dispenser.Template = template;
        }
        var gauge = Machine<GenericIObject>("Gauge", -11, 1);
        gauge.maxTime = 30;
        gauge.PossibleSprites = new[] { new Sprite { name = "GaugeA" }, new Sprite { name = "GaugeB" } };
        gauge.Rotator = Make("Rotator", 0, 0, "Untagged", gauge.gameObject);
        var complex = Machine<GenericComplexIObject>("TwoPlayerMachine", 3, 1);
        complex.maxTime = 30;
        complex.Visualizer = Make("Bar", 0.75f, 1, "Untagged", complex.gameObject).AddComponent<SpriteRenderer>();
        complex.p1Indicator = Make("P1Indicator", -0.5f, 1, "Untagged", complex.gameObject).AddComponent<SpriteRenderer>();
        complex.p2Indicator = Make("P2Indicator", 0.5f, 1, "Untagged", complex.gameObject).AddComponent<SpriteRenderer>();

        var light = Make("Spotlight", 0, 10).AddComponent<Light>();
        var spot = light.gameObject.AddComponent<PulsingSpotlight>();
        spot.cMaxIntensityNormal = 1;
        spot.cMinIntensityNormal = 0.6f;
        spot.cColorLastPulse1 = new Color(1, 0.6f, 0.6f);
        spot.cMaxIntensityLastPulse = 0.8f;
        spot.cMinIntensityLastPulse = 0.4f;
        spot.cRegenerationLastPulse = 1;
        spot.cColorDeath2 = new Color(0.3f, 0, 0);
        spot.cMaxIntensityDeath = 0.4f;
        spot.cRegenerationDeath = 1.5f;

        GameObject screen = Make("Monitor", -4, 9);
        Box(screen, 0.1f, 2, true);
        var monitor = screen.AddComponent<Monitor>();
        monitor.aS = screen.AddComponent<AudioSource>();
        GameObject dot = Make("MonitorDot");
        // Gravity 0 keeps ECG dots from falling off the monitor.
        dot.AddComponent<Rigidbody2D>().gravityScale = 0;
        Circle(dot, 0.02f, false);
        monitor.MonitorDot = dot.AddComponent<MonitorDot>();
        Engine.MakePrefab(dot);
        // One dot copy starts inside the screen, at local x -0.5, which is world (-4.5, 9).
        // worldPositionStays false keeps that as the local offset.
        UnityEngine.Object.Instantiate(dot, screen.transform, false).transform.localPosition = new Vector3(-0.5f, 0, 0);
        Box(Make("StopDot", -3.8f, 9), 0.1f, 2, true).gameObject.AddComponent<stopdot>();
        Make("Baby", 12, 8).AddComponent<BabyAnim>().speed = 2;
        GameObject trail = Make("Trail", -4.5f, 9);
        trail.AddComponent<MeshRenderer>();
        var sort = trail.AddComponent<TrailSortFix>();
        sort.SortingLayer = "Foreground";
        sort.SortingOrder = 3;

        // The full level has two consumers and no tutorial wiring. Consumer1 starts needing NONE.
        if (!tutorial) {
            Consumer("Consumer1", -2, 1, Ressource.NONE, -1);
            Consumer("Consumer2", 9, 5, Ressource.BlueBalls, -1);
            return;
        }
        var script = Make("Tutorial").AddComponent<TutorialScript>();
        script.RedConsumer1 = Consumer("RedConsumer1", -2, 1, Ressource.RedBalls, 0);
        script.BlueConsumer1 = Consumer("BlueConsumer1", 0.5f, 1, Ressource.BlueBalls, 0);
        script.RedConsumer2 = Consumer("RedConsumer2", 7.5f, 5, Ressource.RedBalls, 0);
        script.BlueConsumer2 = Consumer("BlueConsumer2", 10.5f, 5, Ressource.BlueBalls, 0);
        script.FirstConsumerLadderRED = ladderA;
        script.FirstConsumerLadderBLUE = ladderB;
        script.ComplexObject = complex;
        script.GameController = game;
        script.StatusManager = heart;
        script.Spotlight = spot;
        script.AS = Make("Music").AddComponent<AudioSource>();
        script.KeepItAlive = Make("KeepItAlive").AddComponent<Text>();
        script.KeepItAlive.text = "Keep it alive";
        // These parts start switched off. Engine skips inactive objects, so they get no Awake,
        // Start or Update until something activates them.
        foreach (Component off in new Component[] { ladderA, ladderB, complex, game, script.AS, script.KeepItAlive }) {
            off.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// x and y are local to the parent. SetParent runs before the position is set, so its
    /// world-position keeping has no effect here.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    static BoxCollider2D Box(GameObject o, float width, float height, bool trigger)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static void Circle(GameObject o, float radius, bool trigger)
    {
        var circle = o.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
    }

    /// <summary>
    /// Every machine is tagged "InteractionObject", with a 1.5 × 2 trigger box, a sprite and a
    /// script of type T.
    /// </summary>
    static T Machine<T>(string name, float x, float y) where T : IInteractionObject, new()
    {
        GameObject o = Make(name, x, y, "InteractionObject");
        o.AddComponent<SpriteRenderer>();
        Box(o, 1.5f, 2, true);
        return o.AddComponent<T>();
    }

    /// <summary>
    /// Every consumer can ask for red or blue balls. It has 40 s of maximum time, and its Rotator
    /// child sits at its centre.
    /// </summary>
    static GenericIObjectConsumer Consumer(string name, float x, float y, Ressource need, int startTime)
    {
        var consumer = Machine<GenericIObjectConsumer>(name, x, y);
        consumer.RequiredRessource = need;
        consumer.PossibleRessources = new[] { Ressource.RedBalls, Ressource.BlueBalls };
        consumer.maxTime = 40;
        consumer.StartTime = startTime;
        consumer.Rotator = Make("Rotator", 0, 0, "Untagged", consumer.gameObject);
        return consumer;
    }

    static LadderController Ladder(string name, float x, Collider2D top)
    {
        GameObject o = Make(name, x, 2.05f);
        Box(o, 1, 4.1f, true);
        o.AddComponent<MeshRenderer>();
        var ladder = o.AddComponent<LadderController>();
        ladder.TopCollider2D = top;
        ladder.SortingLayer = "Ladders";
        ladder.SortingInLayer = 2;
        return ladder;
    }

    static void Player(string id, float x)
    {
        // An empty id names the first player Player1. Other ids are appended, as in Player2.
        GameObject o = Make(id == "" ? "Player1" : "Player" + id, x, 1, "player");
        o.AddComponent<SpriteRenderer>();
        o.AddComponent<Rigidbody2D>();
        Box(o, 0.8f, 2, false);
        o.AddComponent<Animator>();
        var player = o.AddComponent<PlayerController>();
        player.playerId = id;
        player.speed = 5;
        player.jumpstrength = 300;
    }
}
