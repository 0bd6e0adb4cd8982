/*
 * Loads the example's heart, menu, gameover and tutorial scenes through Game, plays them with
 * scripted input lines, then reads component state found by object name. TestScene holds the
 * shared helpers: Find picks a live component by type and object name, Held fetches what a player
 * carries, and Until plays single lines until a condition holds. Each test starts with Game.Load,
 * so an earlier test's scene is replaced before any input is played.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScene;

// The example's scenes, driven by typed input through the stand-in's loop.
static class TestScene
{
    /// <summary>
    /// First throws InvalidOperationException when no live component of type T carries that name,
    /// and with duplicate names the first in Engine.Live order wins.
    /// </summary>
    public static T Find<T>(string name) where T : Component => Engine.Live<T>().First(c => c.gameObject.name == name);
    /// <summary>
    /// GetComponentInChildren searches the player and its children, so a resource counts as held
    /// while it is parented under the player; with nothing held it returns null.
    /// </summary>
    public static RessourceScript Held(string player) => Find<PlayerController>(player).GetComponentInChildren<RessourceScript>();
    public static float Angle(Component c) => c.transform.localRotation.eulerAngles.z;

    public static void Play(params string[] lines)
    {
        foreach (string line in lines) Game.Play(line);
    }

    public static void Until(Func<bool> done)
    {
        // The cap of 1000 lines ends the loop when the condition never holds, and the assertion
        // that follows then fails instead of the test hanging.
        for (int i = 0; i < 1000 && !done(); i++) Game.Play("1");
    }
}

public class JobTests
{
    [Fact]
    public void GaugeRunsDownAndActionRefillsIt()
    {
        Game.Load("heart");
        var gauge = Find<GenericIObject>("Gauge");
        Play("50");
        Assert.InRange(gauge.timeLeft, 28.9f, 29.1f);
        // The needle angle is linear in the remaining time out of 30: at 29 left, 1 - 29/30 is
        // about 0.033, and times 250 that gives 8.3, so the angle is about -116.7. A full gauge
        // sits at -125 and an empty one at 125.
        Assert.Equal(-125 + (1 - gauge.timeLeft / 30) * 250, Angle(gauge.Rotator.transform), 2);
        Assert.Contains(gauge.GetComponent<SpriteRenderer>().sprite, gauge.PossibleSprites);
        Play("10 Horizontal=-1", "1 action");
        Assert.True(gauge.timeLeft > 29.9f);
        Assert.Equal(-125, Angle(gauge.Rotator.transform), 0);
    }

    [Fact]
    public void DispenserGivesEmptyHandsOneResourceOfItsKind()
    {
        Game.Load("heart");
        Play("15 Horizontal=1", "1 action", "2");
        RessourceScript held = Held("Player1");
        Assert.Equal(Ressource.RedBalls, held.Ressource);
        Assert.Equal(Color.red, held.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Find<PlayerController>("Player1").transform.position.y + 1.5f, held.transform.position.y, 3);
        // Walking away and back, then pressing action again while still holding a ball, creates no
        // second ball, and the dispenser then shows its second sprite.
        Play("15 Horizontal=-1", "15 Horizontal=1", "1 action", "1");
        Assert.Single(Engine.Live<RessourceScript>());
        Assert.Equal("Sprites/Dispenser2", Find<GenericIObjectDispenser>("RedDispenser").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ConsumerTakesOnlyTheRequiredResource()
    {
        Game.Load("heart");
        Play("1");
        var consumer = Find<GenericIObjectConsumer>("Consumer1");
        consumer.ChangeRequiredRessource(Ressource.RedBalls);
        // Both players take a resource from a dispenser, both walk right, and only Player2 offers
        // its blue ball to the consumer, which now wants red.
        Play("15 Horizontal=1 Horizontal2=-1", "1 action action2", "30 Horizontal=1 Horizontal2=1", "1 action2", "1");
        Assert.True(consumer.timeLeft < 39.5f);
        Assert.Equal(Ressource.BlueBalls, Held("Player2").Ressource);
        Play("30 Horizontal=1", "1 action", "1");
        // The matching red ball refills the consumer to about its maximum of 40 and leaves
        // Player1's hands.
        Assert.True(consumer.timeLeft > 39.9f);
        Assert.Null(Held("Player1"));
        Assert.Equal("Sprites/Maschine2", consumer.GetComponent<SpriteRenderer>().sprite.name);
        // An emptied consumer turns its needle to 125, the same mapping as the gauge applied to
        // its own maximum.
        consumer.timeLeft = 0;
        Play("1");
        Assert.Equal(125, Angle(consumer.Rotator.transform));
    }

    [Fact]
    public void TwoPlayerMachineRefillsOnceBothPressedSinceTheLastRefill()
    {
        Game.Load("heart");
        var machine = Find<GenericComplexIObject>("TwoPlayerMachine");
        // Only Player2 presses, so its indicator turns blue but the timer keeps draining.
        Play("65 Horizontal=1 Horizontal2=1", "1 action2");
        Assert.Equal(Color.blue, machine.p2Indicator.color);
        Assert.True(machine.timeLeft < 28.8f);
        // Player1's press completes the pair, so the machine refills and both indicators reset to
        // white. A full machine puts the visualizer at x 0.75, and an empty one puts it at -0.75.
        Play("60 Horizontal=1", "1 action", "1");
        Assert.True(machine.timeLeft > 29.9f);
        Assert.Equal((Color.white, Color.white), (machine.p1Indicator.color, machine.p2Indicator.color));
        Assert.Equal(0.75f, machine.Visualizer.transform.localPosition.x, 2);
        // The pair resets with each refill, so a new press by Player1 alone marks red and does not
        // refill again.
        Play("50", "1 action");
        Assert.Equal(Color.red, machine.p1Indicator.color);
        Assert.True(machine.timeLeft < 29.1f);
        machine.timeLeft = 0;
        Play("1");
        Assert.Equal(-0.75f, machine.Visualizer.transform.localPosition.x, 2);
    }

    [Fact]
    public void DroppedResourceFallsAndIsPickedUpAgain()
    {
        Game.Load("heart");
        Play("15 Horizontal=1", "1 action", "1 drop", "60");
        RessourceScript ball = Engine.Live<RessourceScript>().Single();
        Assert.Null(ball.transform.parent);
        Assert.Equal(0.5f, ball.transform.position.y, 2);
        // Of the ball's colliders, the one with radius 0.5 is solid while the ball lies free,
        // which matches its resting height of 0.5.
        Assert.False(ball.GetComponents<CircleCollider2D>().Single(c => c.radius == 0.5f).isTrigger);
        Play("32 Horizontal2=-1", "1 action2");
        Assert.Equal(Find<PlayerController>("Player2").transform, ball.transform.parent);
    }

    [Fact]
    public void PlayersWalkJumpAndClimb()
    {
        Game.Load("heart");
        var one = Find<PlayerController>("Player1");
        var two = Find<PlayerController>("Player2");
        // Ten lines of left input move Player1 to x -10.5 and flip its x scale to -1, while
        // Player2 stays at -3.5.
        Play("10 Horizontal=-1");
        Assert.Equal((-10.5f, -1f), (MathF.Round(one.transform.position.x, 2), one.transform.localScale.x));
        Assert.True(one.GetComponent<Animator>().GetBool("walking"));
        Assert.Equal(-3.5f, two.transform.position.x);
        Play("10 Jump");
        Assert.True(one.transform.position.y > 1.8f && !one.onGround && one.GetComponent<Animator>().GetBool("jump"));
        Play("60");
        Assert.True(one.onGround);
        Assert.Equal(1, one.transform.position.y, 2);
        // On the ladder Player2's gravity scale is 0, and after climbing off the top it is back to
        // 1 with y at 5.
        Play("85 Horizontal2=1", "50 Vertical2=1");
        Assert.Equal(0, two.GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(two.GetComponent<Animator>().GetBool("onladder") && two.GetComponent<Animator>().GetBool("climbing"));
        Play("20 Horizontal2=1", "50");
        Assert.Equal(5, two.transform.position.y, 2);
        Assert.Equal(1, two.GetComponent<Rigidbody2D>().gravityScale);

        // A second ladder overlapping the first keeps the player on the ladder.
        Game.Load("heart");
        two = Find<PlayerController>("Player2");
        // Instantiate with a null parent and worldPositionStays false; the copy is then moved so
        // that it overlaps the first ladder.
        UnityEngine.Object.Instantiate(Find<LadderController>("LadderA").gameObject, null, false).transform.position = new Vector3(5.4f, 2.05f, 0);
        Play("85 Horizontal2=1");
        Assert.Equal(0, two.GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(two.GetComponent<Animator>().GetBool("onladder"));
    }

    [Fact]
    public void WinLoadsTheNextSceneAndLosingTheGameOverScene()
    {
        // Console output is captured so the win and loss messages can be read, and the original
        // writer is restored at the end.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Game.Load("heart");
        Find<GameController>("GameController").RequiredBeatsToWin = 2;
        Play("105");
        Assert.Equal("menu", Game.Scene);
        Assert.Contains("You won!", output.ToString());
        Game.Load("heart");
        // A gauge that empties in 0.1 seconds stops the pulses: the game is still in heart after
        // 140 lines and reaches gameover within 20 more.
        Find<GenericIObject>("Gauge").maxTime = 0.1f;
        Play("140");
        Assert.Equal("heart", Game.Scene);
        Play("20");
        Assert.Equal("gameover", Game.Scene);
        Assert.Contains("You're D.E.A.D.", output.ToString());
        Console.SetOut(console);
    }

    [Fact]
    public void MenuButtonsCancelAndTheKeyComboChangeScene()
    {
        Game.Load("menu");
        Play("click ChangeScene tutorial");
        Assert.Equal("tutorial", Game.Scene);
        // Control plus Up alone does not change the scene. Adding Keypad0 loads heart, and Cancel
        // from heart goes back to menu.
        Play("1 LeftControl UpArrow");
        Assert.Equal("tutorial", Game.Scene);
        Play("1 LeftControl UpArrow Keypad0");
        Assert.Equal("heart", Game.Scene);
        Play("1 Cancel");
        Assert.Equal("menu", Game.Scene);
        Play("click Exit");
        Assert.True(Engine.Quit);
        // Quit is static Engine state, so it is reset for the tests that run after this one.
        Engine.Quit = false;
    }

    [Fact]
    public void GameOverTextPicksOneMessageOrKeepsItsText()
    {
        Game.Load("gameover");
        // An object added after load with its own Text and a GameOverText keeps its text, while
        // the scene's GameOver object shows one of its OhNoezes.
        var kept = new GameObject("Kept").AddComponent<Text>();
        kept.text = "kept";
        kept.gameObject.AddComponent<GameOverText>();
        Play("1");
        var shown = Find<GameOverText>("GameOver");
        Assert.Contains(shown.GetComponent<Text>().text, shown.OhNoezes);
        Assert.Equal("kept", kept.text);
    }

    [Fact]
    public void TutorialUnlocksStepByStep()
    {
        Game.Load("tutorial");
        var tutorial = Find<TutorialScript>("Tutorial");
        // The ladders to the first consumers stay hidden until both players have delivered their
        // resources.
        Play("15 Horizontal=1 Horizontal2=-1", "1 action action2", "55 Horizontal=1 Horizontal2=1");
        Assert.False(tutorial.FirstConsumerLadderRED.gameObject.activeSelf || tutorial.FirstConsumerLadderBLUE.gameObject.activeSelf);
        Play("1 action action2", "1");
        Assert.True(tutorial.FirstConsumerLadderRED.gameObject.activeSelf && tutorial.FirstConsumerLadderBLUE.gameObject.activeSelf);
        Play("55 Horizontal=-1 Horizontal2=-1", "1 action action2", "130 Horizontal=1 Horizontal2=1", "50 Horizontal2=1",
            "50 Vertical=1 Vertical2=1", "25 Horizontal=1 Horizontal2=-1");
        Assert.False(tutorial.ComplexObject.gameObject.activeSelf || tutorial.KeepItAlive.gameObject.activeSelf);
        Assert.Equal(PulsingSpotlight.State.Dead, tutorial.Spotlight.Status);
        // Acting here activates ComplexObject and registers it with the StatusManager. One more
        // line turns on the audio, GameController and KeepItAlive, and sets the spotlight back to
        // Normal.
        Play("1 action action2", "1");
        Assert.True(tutorial.ComplexObject.gameObject.activeSelf);
        Assert.Contains(tutorial.ComplexObject, tutorial.StatusManager.interObjects);
        Play("1");
        Assert.True(tutorial.AS.gameObject.activeSelf && tutorial.GameController.gameObject.activeSelf && tutorial.KeepItAlive.gameObject.activeSelf);
        Assert.Equal(PulsingSpotlight.State.Normal, tutorial.Spotlight.Status);
    }

    [Fact]
    public void FloorFlashesOnAPulseAndSpotlightFollowsTheMachines()
    {
        Game.Load("heart");
        SpriteRenderer floor = Find<FloorScript>("Floor").GetComponent<SpriteRenderer>();
        // On the first pulse the floor's green drops below 0.25, and it rises above 0.3 again
        // within 30 lines.
        Until(() => Game.Pulses == 1);
        Assert.True(floor.color.g < 0.25f);
        Play("30");
        Assert.True(floor.color.g > 0.3f);
        var gauge = Find<GenericIObject>("Gauge");
        var light = Find<PulsingSpotlight>("Spotlight");
        // Emptying the gauge puts the spotlight into SinglePulse on the next line, and refilling
        // it returns the light to Normal.
        gauge.timeLeft = 0;
        Play("1");
        Assert.Equal(PulsingSpotlight.State.SinglePulse, light.Status);
        gauge.Interact(null);
        Play("1");
        Assert.Equal(PulsingSpotlight.State.Normal, light.Status);
    }

    [Fact]
    public void MonitorTraceSpikesOnAPulseAndCarriesOver()
    {
        Game.Load("heart");
        Play("1");
        MonitorDot dot = Engine.Live<MonitorDot>().Single();
        // A second dot appears at local x -0.5 while the first is still moving, so the trace
        // carries over, and there are still only two dots two lines after the first passes 0.07.
        Until(() => Engine.Live<MonitorDot>().Count == 2);
        MonitorDot copy = Engine.Live<MonitorDot>().Last();
        Assert.Equal(-0.5f, copy.transform.localPosition.x);
        Until(() => dot.transform.localPosition.x > 0.07f);
        Play("2");
        Assert.Equal(2, Engine.Live<MonitorDot>().Count);
        Until(() => dot.transform.localPosition.x >= 0.13f);
        float high = 0, low = 0;
        MonitorDot.ECDTarget before = copy.direction;
        int frames = 0;
        // Runs until the first dot is destroyed and compares equal to null. During the second
        // pulse it tracks the copy's y range. Before records the copy's direction at the start of
        // each line in that pulse, so its last value shows that the trace has returned to BASE.
        for (; dot != null; frames++) {
            if (Game.Pulses == 2) before = copy.direction;
            Play("1");
            if (Game.Pulses != 2) continue;
            high = Math.Max(high, copy.transform.localPosition.y);
            low = Math.Min(low, copy.transform.localPosition.y);
        }
        Assert.InRange(frames, 160, 162);
        Assert.True(Find<Monitor>("Monitor").aS.isPlaying);
        Assert.True(high >= 0.4f && low <= -0.15f && before == MonitorDot.ECDTarget.BASE);

        // Another body in the monitor's trigger is no dot and starts no trace.
        int count = Engine.Live<MonitorDot>().Count;
        var stray = new GameObject("Stray");
        stray.transform.position = new Vector3(-4, 9, 0);
        stray.AddComponent<Rigidbody2D>().gravityScale = 0;
        stray.AddComponent<CircleCollider2D>().radius = 0.1f;
        Play("5");
        Assert.Equal(count, Engine.Live<MonitorDot>().Count);
    }

    [Fact]
    public void BabySwingsAndRenderersTakeTheirSorting()
    {
        Game.Load("heart");
        var baby = Find<BabyAnim>("Baby");
        // Low starts at 0 and high at -90 so that sampled angles replace them. Over 250 lines with
        // offset 5, the swing rounds to -45 at its lowest and -32 at its highest.
        baby.offset = 5;
        float low = 0, high = -90;
        for (int i = 0; i < 250; i++) {
            Play("1");
            low = Math.Min(low, baby.transform.rotation.eulerAngles.z);
            high = Math.Max(high, baby.transform.rotation.eulerAngles.z);
        }
        Assert.Equal((-45f, -32f), (MathF.Round(low), MathF.Round(high)));
        Renderer trail = Find<TrailSortFix>("Trail").GetComponent<Renderer>();
        Renderer ladder = Find<LadderController>("LadderA").GetComponent<Renderer>();
        Assert.Equal(("Foreground", 3, "Ladders", 2), (trail.sortingLayerName, trail.sortingOrder, ladder.sortingLayerName, ladder.sortingOrder));
    }
}
