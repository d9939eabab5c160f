/*
 * Xunit tests that run the game and prototype scenes as Host builds them. Each test's constructor
 * clears GameManager's static replay flag, sends console output to a log and starts scene 0; the
 * test then feeds Host commands through Do, which fails on any rejected line, and inspects labels,
 * animator parameters, private fields read by reflection and how often each ♪ line appears in the
 * log. Scene 1 tests restart with Host.Start(1). Parallel runs are turned off because the engine,
 * Input and Console are shared statics.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the scenes as example/ builds them, through its commands and frame step.</summary>
public class GameTests
{
    /// <summary>
    /// Everything printed during the test, AudioSource's ♪ lines included.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Each test starts as a fresh run of the program, before any game was played.
        typeof(GameManager).GetField("replay", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Set before Start, so music played on awake in the first frame is counted.
        Console.SetOut(log);
        Host.Start(0);
    }

    static void Do(params string[] commands)
    {
        foreach (var c in commands) Assert.True(Host.Run(c), c);
    }
    /// <summary>
    /// Counts whole lines only, so "Fly" does not count "Fly stops".
    /// </summary>
    int Played(string sound) => log.ToString().Split('\n').Count(l => l == "♪ " + sound);
    static Animator Fly(int i) => Host.Get<Animator>("Fly " + i);
    static string State(int i) => Host.Get<FlyAnimator>("Fly " + i).state;
    /// <summary>
    /// Reads a private instance field of T; an unknown name throws.
    /// </summary>
    static object Field<T>(T script, string name) => typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);

    [Fact]
    public void MenusShowOneCanvasAtATime()
    {
        Assert.Equal("MainMenu", Host.Visible());
        Do("play");
        Assert.Equal("GameMenu", Host.Visible());
    }

    [Fact]
    public void TitleIsConvertedOnceAtStart()
    {
        Do("wait 0.02");
        Assert.Equal(System.Collections.Fa.faConvert("شروع بازی"), Host.Text("Title"));
    }

    [Fact]
    public void ClockCountsDownInPersianDigitsWithItsSounds()
    {
        Do("play");
        Assert.Equal("۰۰:۰۰:۳۰.۰۰۰", Host.Text("Timer"));
        Do("wait 24");
        Assert.Equal((0, 1), (Played("beep"), Played("ticktock")));
        Do("wait 7");
        Assert.InRange(Played("beep"), 5, 8);
        Assert.Equal((1, 1, 1), (Played("ticktock"), Played("ticktock stops"), Played("timer")));
        Assert.Equal("۰۰:۰۰:۰۰.۰۰۰", Host.Text("Timer"));
    }

    [Fact]
    public void WavesFireOnTheirExactKillCount()
    {
        Do("play", "wait 1");
        Assert.Equal((true, false), (Fly(0).GetBool("Alive"), Fly(1).GetBool("Alive")));
        Assert.Equal((1f, 2f), (Fly(0).GetFloat("FlySpeed"), Fly(0).GetFloat("DieSpeed")));
        // The click lands on Fly 0 at pixel (300, 225); a second later the next wave has started
        // Fly 1.
        Do("click 300 225", "wait 1");
        Assert.Equal((true, true, true), (Fly(1).GetBool("Alive"), Fly(0).GetBool("Revive"), Fly(1).GetBool("Revive")));
        Assert.Equal((1.5f, 2.5f), (Fly(1).GetFloat("FlySpeed"), Fly(2).GetFloat("DieSpeed")));
        // The second kill matches no wave's count: nothing changes.
        Do("click 345 225", "wait 1");
        Assert.Equal((false, 1.5f, "GameMenu"), (Fly(2).GetBool("Alive"), Fly(0).GetFloat("FlySpeed"), Host.Visible()));
    }

    [Fact]
    public void FlyTakesNextLookAndStateEachFlightAndDiesWithItsSounds()
    {
        Do("play", "wait 1");
        var fly = Host.Get<Fly_3>("Fly 0");
        Assert.Equal(("icon0", 1, 1, false), (fly.flyVisual.icon.name, Fly(0).GetInteger("RandomFly"), Played("Fly"), Fly(0).applyRootMotion));
        Assert.Equal(fly.flyVisual.color, Host.Get<SpriteRenderer>("Fly 0 sprite").color);
        Do("click 300 225", "wait 0.2");
        Assert.Equal(("dying", 1, 1, true), (State(0), Played("Flush"), Played("Fly stops"), Fly(0).applyRootMotion));
        // Fly 1 took the second look when the wave started it; Fly 0 flies again with the third.
        Do("wait 1");
        Assert.Equal(("flying", "icon2", 3, 3, false), (State(0), fly.flyVisual.icon.name, Fly(0).GetInteger("RandomFly"), Played("Fly"), Fly(0).applyRootMotion));
    }

    [Fact]
    public void LooksAndFlightStatesComeRoundAgain()
    {
        var gm = GameManager.gameManager;
        // GiveFlyState cycles 1 to 6 and GiveVisual the three looks, each starting over after its
        // last.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 1 }, Enumerable.Range(0, 7).Select(_ => gm.GiveFlyState()));
        Assert.Equal(new[] { "icon0", "icon1", "icon2", "icon0" }, Enumerable.Range(0, 4).Select(_ => gm.GiveVisual(null).icon.name));
    }

    [Fact]
    public void SwatterSwingsToTheClickAndKillsFliesWithinRadius()
    {
        Do("play", "wait 1", "click 300 225");
        var swatter = Host.Get<Transform>("Swatter");
        // The swatter starts at the origin, pixel 400, and moves toward the click, so after the
        // click's frames it lies strictly between.
        Assert.InRange(swatter.position.x, Host.World(301, 0).x, Host.World(399, 0).x);
        Assert.Equal("flying", State(0));
        // A second click within Delay is ignored.
        Do("click 500 100", "wait 0.1");
        // After the ignored second click and 0.1 s the swatter rests exactly on the first click.
        Assert.Equal(Host.World(300, 225), swatter.position);
        Assert.Equal(("dying", 1, 1), (State(0), Played("whoosh"), Played("Hit")));
    }

    [Fact]
    public void PopUpShowsEachScoringSwing()
    {
        Do("play", "wait 1", "click 345 225", "wait 0.2");
        var popUp = Host.Get<Animator>("ScorePopUp");
        // A swing at pixel 345 scores nothing: no pop-up and no points, though the Hit sound
        // plays.
        Assert.Equal((false, "0", 1), (popUp.GetBool("PopUp"), Host.Text("Score"), Played("Hit")));
        Do("wait 0.5", "click 300 225", "wait 0.2");
        var text = Host.Get<TextMeshProUGUI>("PopUpText");
        // The first scoring swing shows +10 in the first text colour, white, and sets the score to
        // 10.
        Assert.Equal((true, "+10", new Color(1, 1, 1), "10"), (popUp.GetBool("PopUp"), text.text, text.color, Host.Text("Score")));
        Assert.Equal(Host.Get<Transform>("Swatter").position, popUp.transform.position);
    }

    [Fact]
    public void LastWaveWinsAndCountsUpToTheFullScore()
    {
        Do("play", "wait 1", "click 300 225", "wait 1", "click 315 225", "wait 0.2");
        Assert.Equal(("GameOverMenu", "30", 1), (Host.Visible(), Host.Text("Score"), Played("clap")));
        var timer = Host.Text("Timer");
        Do("wait 1");
        // Halfway through the two-second count the counter is strictly between 0 and 30.
        Assert.InRange(int.Parse(Host.Text("ScoreCounter")), 1, 29);
        Do("wait 1.5");
        // The timer stands still after the win, and the counter and strip end full.
        Assert.Equal((timer, "30", 1f), (Host.Text("Timer"), Host.Text("ScoreCounter"), Host.Get<Image>("Strip").fillAmount));
        Assert.Equal(("down", "down"), (State(0), State(1)));
    }

    [Fact]
    public void ClockRunningOutLoses()
    {
        Do("play", "wait 31");
        var title = Host.Get<TextMeshProUGUI>("VictoryTitle");
        Assert.Equal(("GameOverMenu", "شما برنده نشدید :D", Color.red), (Host.Visible(), title.text, title.color));
        Assert.Equal((false, 1), (Host.Get<Image>("Strip").gameObject.activeSelf, Played("fail")));
        Assert.NotEqual("flying", State(0));
    }

    [Fact]
    public void ReplayStartsPlayAtOnce()
    {
        Do("play", "wait 31", "replay");
        Assert.Equal(("GameMenu", "۰۰:۰۰:۳۰.۰۰۰", true), (Host.Visible(), Host.Text("Timer"), Fly(0).GetBool("Alive")));
    }

    [Fact]
    public void SoundPlaysAfterItsDelayOrStops()
    {
        var sounds = Host.Get<SoundPlayer>("GameManager");
        sounds.PlaySound("beep", 0.5f);
        Do("wait 0.4");
        Assert.Equal(0, Played("beep"));
        Do("wait 0.2");
        sounds.StopSound("beep");
        Assert.Equal((1, 1, 1), (Played("beep"), Played("beep stops"), Played("music")));
    }

    [Fact]
    public void DigitsTurnPersianAndStringsReverse()
    {
        Assert.Equal("۰۰:۱۲", FarsiDigit.fd("00:12"));
        Assert.Equal("1ba", FarsiDigit.Reverse("ab1"));
    }

    /// <summary>
    /// Unsigned angle in radians between two vectors in the xy plane, from their cross and dot
    /// products.
    /// </summary>
    static float Angle(Vector3 a, Vector3 b) => MathF.Abs(MathF.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y));

    [Fact]
    public void WanderingFlyTurnsTowardNewPointsInView()
    {
        Host.Start(1);
        var fly = Host.Get<Fly>("Fly");
        var last = new Vector3();
        for (int i = 0; i < 3; i++)
        {
            var target = (Vector3)Field(fly, "TargetPos");
            Assert.NotEqual(last, target);
            // Within the visible area: half-width 8.89 and half-height 5 world units.
            Assert.Equal((true, true), (Math.Abs(target.x) <= 8.9f, Math.Abs(target.y) <= 5));
            Vector3 up = fly.transform.up, from = fly.transform.position;
            Do("wait 0.02");
            var moved = fly.transform.position - from;
            // One frame moves the fly along the heading it had before it, to three decimals, and
            // turns it toward the target.
            Assert.Equal(0, Angle(up, moved), 3);
            var aim = target - fly.transform.position;
            Assert.True(Angle(fly.transform.up, aim) < Angle(up, aim));
            last = target;
            // Longer than the steering Timer of 3 s, so the next pass sees a new target.
            Do("wait 3.1");
        }
    }

    [Fact]
    public void MeatFlyVisitsMeatsInTurnDiesOnHAndRevives()
    {
        Host.Start(1);
        var fly = Host.Get<Fly_2>("Fly_2");
        // Across these waits the meat index goes 1, 2 and back to 0.
        Do("wait 1.5");
        Assert.Equal(1, Field(fly, "meat"));
        Do("wait 3");
        Assert.Equal(2, Field(fly, "meat"));
        Do("wait 3");
        Assert.Equal(0, Field(fly, "meat"));
        Do("key H");
        var at = fly.transform.position;
        Do("wait 1");
        // A second after H the fly is dead: box off, not moving, and Die still set, as nothing
        // here resets it.
        Assert.Equal((false, at, true), (fly.GetComponent<BoxCollider2D>().enabled, fly.transform.position, fly.GetComponent<Animator>().GetBool("Die")));
        Do("wait 1.1");
        Assert.True(fly.GetComponent<BoxCollider2D>().enabled);
        Assert.NotEqual(at, fly.transform.position);
    }

    [Fact]
    public void DraggedSwatterDestroysOnlyLayerSixUnderIt()
    {
        Host.Start(1);
        // The same box and layer as Host's flies, placed at pixel (600, 100), far from Fly_2 at
        // (100, 100).
        GameObject Thing(int layer)
        {
            var thing = new GameObject("thing") { layer = layer };
            thing.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            thing.transform.position = Host.World(600, 100);
            return thing;
        }
        GameObject fly = Thing(6), rock = Thing(0);
        var swatter = Host.Get<Transform>("Swatter");
        Do("press 600 100");
        // After one held frame the swatter has left the centre but not reached the thing.
        Assert.InRange(swatter.position.x, 0.1f, fly.transform.position.x - 0.1f);
        Do("wait 1");
        Assert.Contains(fly, Engine.Objects);
        var gap = fly.transform.position - swatter.position;
        // After a second held it sits on the thing, within 0.01 units, and has destroyed nothing
        // yet.
        Assert.True(gap.x * gap.x + gap.y * gap.y < 1e-4f);
        Do("release");
        // Release destroys only the layer 6 thing under the swatter; the layer 0 one and the
        // distant meat fly stay.
        Assert.Equal((false, true, true), (Engine.Objects.Contains(fly), Engine.Objects.Contains(rock), Engine.Objects.Any(o => o.name == "Fly_2")));
    }
}
