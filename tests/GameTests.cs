/*
 * Drives the game's scene through Host and checks its rules: runner speeds and laps, item spawning
 * and pickup, jumping, catching, the countdown, mode choice and restart, and the decorative
 * motion. The constructor rebuilds the shared world before each test, so each test starts from a
 * freshly loaded scene with a fixed random seed. The helpers then advance time with Host.Frame,
 * press keys, or place runners directly with SetRotateAngle. Positions are read as angles and
 * compared with Turn, so a pass through 0 degrees does not break a check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameScene;

// The engine's world is one static state: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the game's scene from example/ as the program does and plays it frame by frame.
/// </summary>
public class GameTests
{
    /// <summary>
    /// One frame at 60 frames a second; Key, CatchB and PickUp each advance time by this much.
    /// </summary>
    private const float frameTime = 1 / 60f;

    /// <summary>
    /// Runs before each test. Host.Reset clears the static world left by the previous test, and
    /// seed 7 makes the random picks repeat from run to run. The scene must be registered under
    /// Name with Build before LoadScene can find it.
    /// </summary>
    public GameTests()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        Host.AddScene(Name, Build);
        SceneManager.LoadScene(Name);
    }

    private static void Run(float seconds, int framesPerSecond = 60)
    {
        // The frame count is rounded, not truncated: Run(1.2f) plays 72 frames of 1/60 s, and
        // Run(6.8f, 30) plays 204 frames of 1/30 s.
        for (int i = (int)Math.Round(seconds * framesPerSecond); i > 0; i--) Host.Frame(1f / framesPerSecond);
    }

    private static void Key(KeyCode key)
    {
        // Running one frame after the press lets the game act on each call as its own press, which
        // the repeated presses in the tests rely on.
        Host.Press(key);
        Host.Frame(frameTime);
    }

    /// <summary>
    /// A runner's place on the ring is its z Euler angle, which the transform reads back in 0..360.
    /// </summary>
    private static float Angle(PlayerRotateAxis axis) => axis.transform.localEulerAngles.z;

    /// <summary>
    /// How far b lies from a, -180 to 180 degrees; runners move towards smaller angles.
    /// </summary>
    private static float Turn(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;

    /// <summary>
    /// Gives the world angle about the origin, in -180..180 from Atan2; Turn still compares it with
    /// Angle's 0..360 values because it wraps the difference.
    /// </summary>
    private static float RingAngle(Component c) => (float)(Math.Atan2(c.transform.position.y, c.transform.position.x) * 180 / Math.PI);

    /// <summary>
    /// A y Euler angle within 90 of 180 counts as in; PickUp compares this with whether an item's
    /// collider lies within radius 1.8.
    /// </summary>
    private static bool IsIn(ClimbOver climb) => Math.Abs(climb.transform.localEulerAngles.y - 180) < 90;

    private static Item[] Items() => UnityEngine.Object.FindObjectsOfType<Item>();

    /// <summary>
    /// Lists the names of all objects with a transform, so effect clones can be counted by name.
    /// </summary>
    private static string[] Names() => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name).ToArray();

    /// <summary>
    /// Puts runner A just behind B, so that it catches B in the next frame.
    /// </summary>
    private static void CatchB()
    {
        // Runners move towards smaller angles, so setting A 8 degrees above B puts it just behind
        // B. The int cast truncates: a B angle of 150.7 sets A to 158.
        AxisA.SetRotateAngle((int)Angle(AxisB) + 8);
        Host.Frame(frameTime);
    }

    /// <summary>
    /// Shortens the round; CountDown reads it when it starts, in the first frame.
    /// </summary>
    private static void Shorten(float seconds) => RoundCountDown.Set("gameDuration", seconds);

    private static void PlayOut()
    {
        // A one-second round played for 1.2 s (72 frames) ends with no catch.
        Shorten(1);
        Run(1.2f);
    }

    /// <summary>
    /// Moves the runner onto the item, on its side of the track, and runs a frame.
    /// </summary>
    private static void PickUp(PlayerRotateAxis axis, ClimbOver climb, Item item)
    {
        // The item's collider, not its root, gives both the side and the angle.
        var hit = item.GetComponentInChildren<CircleCollider2D>();
        // Climbs only when the runner's side differs from the item's, so the runner ends up on the
        // item's side.
        if (IsIn(climb) != hit.transform.position.magnitude < 1.8f) climb.Climb();
        // SetRotateAngle takes whole degrees, so the ring angle is rounded first.
        axis.SetRotateAngle((int)Math.Round(RingAngle(hit)));
        Host.Frame(frameTime);
    }

    /// <summary>
    /// Finds the panel by object name and calls its pointer-down handler directly, as a touch
    /// would.
    /// </summary>
    private static void Press(string panel) => GameObject.Find(panel).GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());

    /// <summary>
    /// Flips the toggle through isOn, so its group and onValueChanged react as they would to a
    /// click.
    /// </summary>
    private static void Click(Toggle toggle) => toggle.isOn = !toggle.isOn;

    [Fact]
    public void Race_RunnersCircleAtTheirSpeedAndEachLapIsReportedOnce()
    {
        var laps = 0;
        AxisA.CompleteOneCircleEvent += axis => laps++;

        Run(1);
        Assert.Equal(330, Angle(AxisA), 0.5);
        Assert.Equal(150, Angle(AxisB), 0.5);
        Assert.Equal(0, laps);

        // At the 30 degrees a second shown by the first check, 12.2 s comes to about 366 degrees:
        // one lap and no more.
        Run(11.2f);
        Assert.Equal(1, laps);

        // At 30 frames a second the top speed turns almost two degrees a frame, and a lap still counts.
        SceneManager.LoadScene(Name);
        laps = 0;
        AxisA.CompleteOneCircleEvent += axis => laps++;
        AxisB.CompleteOneCircleEvent += axis => laps++;
        // Each press changes a speed by 10, so three presses each take both runners from 30 to 60;
        // 6.8 s then covers just over one lap each.
        foreach (var key in new[] { KeyCode.Q, KeyCode.Q, KeyCode.Q, KeyCode.O, KeyCode.O, KeyCode.O }) Key(key);
        Run(6.8f, 30);
        Assert.Equal(2, laps);
    }

    [Fact]
    public void ItemsAppear_AfterBothLapWithABirthEffectAndAgainWhenAllAreGone()
    {
        // Items are absent at 11.9 s and present by 12.2 s, the time at which both runners finish
        // their first lap.
        Run(11.9f);
        Assert.Empty(Items());
        Run(0.3f);
        var items = Items();
        Assert.Equal(3, items.Count(i => i.ItemType == ItemType.ItemA));
        Assert.Equal(3, items.Count(i => i.ItemType == ItemType.ItemB));
        // New items are not pickable while their birth effect plays.
        Assert.All(items, i => Assert.False(i.CanBePicked));

        // Deactivating the runners means nothing can pick up an item or catch while the effect
        // runs out.
        AxisA.gameObject.SetActive(false);
        AxisB.gameObject.SetActive(false);
        Run(1);
        Assert.All(items, i => Assert.True(i.CanBePicked));

        // Destroying every item brings a fresh set of six, as new objects rather than the old ones
        // reused.
        foreach (var item in items) item.Destroy();
        Run(1.1f);
        Assert.Equal(6, Items().Length);
        Assert.Empty(Items().Intersect(items));
    }

    [Fact]
    public void Items_NewOnesKeepClearOfRunnersEachOtherAndLiveOnesAndAtMostThreeOfATypeLive()
    {
        // seen holds every item found so far, so each frame's spawn is only the items not met
        // before. live is taken before the frame, so spacing is checked against items that were
        // pickable when the new ones appeared.
        var seen = new HashSet<Item>();
        var caught = false;
        GenerateSystem.Instance.BroadcastWinnerEvent += loser => caught = true;
        // Runs 2400 frames, 40 s of play.
        for (int frame = 0; frame < 40 * 60; frame++)
        {
            var live = Items().Where(i => i.CanBePicked).ToArray();
            caught = false;
            Host.Frame(frameTime);
            var spawn = Items().Where(seen.Add).ToArray();
            // A catch refills the ring as it removes the live items, which then stand by the new ones: that spawn is left out here.
            foreach (var item in caught ? Array.Empty<Item>() : spawn)
            {
                // Each new item lies at least 18 degrees, either way, from each runner. Turn wraps
                // the gap: Turn(350, 10) is 20 and Turn(10, 350) is -20.
                Assert.All(new[] { AxisA, AxisB }, axis => Assert.InRange(Math.Abs(Turn(Angle(axis), RingAngle(item))), 18, 180));
                // Each new item also lies at least 19.5 degrees from every other new item and from
                // every earlier live item that still exists; destroyed items compare equal to null
                // and are dropped.
                Assert.All(spawn.Concat(live.Where(i => i != null)).Where(other => other != item), other => Assert.InRange(Math.Abs(Turn(RingAngle(other), RingAngle(item))), 19.5, 180));
            }
            // After any frame, no more than three pickable items of a type exist.
            Assert.InRange(Items().Count(i => i.ItemType == ItemType.ItemA && i.CanBePicked), 0, 3);
            Assert.InRange(Items().Count(i => i.ItemType == ItemType.ItemB && i.CanBePicked), 0, 3);
        }
        // More than the first six items means refills happened during the run.
        Assert.True(seen.Count > 6);
    }

    [Fact]
    public void PickUp_OwnTypeSpeedsUpOtherTypeSlowsDownAndTheItemGoes()
    {
        // With Ai off, the computer cannot jump runner A during the setup.
        Ai.SetActive(false);
        Key(KeyCode.O);
        // By 13.1 s the first items have appeared and their birth effect has ended.
        Run(13.1f);
        var items = Items().Where(i => i.ItemType == ItemType.ItemA && i.CanBePicked).ToArray();
        var (speedA, speedB) = (AxisA.CurSpeed, AxisB.CurSpeed);

        // Both pickups use ItemA items: A gains 10 from its own type and B loses 10 from the other
        // type.
        PickUp(AxisA, ClimbA, items[0]);
        Assert.Equal(speedA + 10, AxisA.CurSpeed);
        PickUp(AxisB, ClimbB, items[1]);
        Assert.Equal(speedB - 10, AxisB.CurSpeed);

        Assert.False(items[0].CanBePicked);
        Run(1.1f);
        // Picked items are destroyed within 1.1 s, after which they compare equal to null.
        Assert.True(items[0] == null && items[1] == null);
    }

    [Fact]
    public void SlowDown_AtTheSlowestSpeedPushesTheRunnerBackInstead()
    {
        Run(1);
        var before = Angle(AxisA);
        // At the slowest speed, 30, W leaves the speed unchanged and pushes A back instead.
        Key(KeyCode.W);
        Run(0.3f);
        Assert.Equal(30, AxisA.CurSpeed);
        // A positive Turn means A moved towards larger angles, that is backwards: 60 to 100
        // degrees within 0.3 s plus the key's frame.
        Assert.InRange(Turn(before, Angle(AxisA)), 60, 100);
        Run(1);
        // A then runs forward again at 30 degrees a second, so its distance back from the start
        // shrinks to 30..70.
        Assert.InRange(Turn(before, Angle(AxisA)), 30, 70);
    }

    [Fact]
    public void Jump_KeyOrPanelTurnsTheRunnerAcrossWithASoundAndThePanelHintGoes()
    {
        Key(KeyCode.Space);
        // Space jumps runner B, so it now counts as in.
        Assert.True(IsIn(ClimbB));
        Assert.True(SoundB.isPlaying);
        Assert.InRange(SoundB.volume, 0.3f, 0.7f);
        Assert.InRange(SoundB.pitch, 0.5f, 1.5f);
        // A key jump leaves B's panel hint showing; only the panel press below hides it.
        Assert.True(GuideB.activeSelf);

        Press("PlayerBInput");
        Assert.False(IsIn(ClimbB));
        Assert.False(GuideB.activeSelf);
    }

    [Fact]
    public void Catch_ScoresForTheCatcherAndRestartsTheRound()
    {
        // Ai is off so the computer does not jump A. The Q press raises A to 40, so its reset to
        // 30 after the catch can be seen.
        Ai.SetActive(false);
        Key(KeyCode.Q);
        // At 12.2 s the first items exist, so the catch's effect on them can be checked.
        Run(12.2f);
        var items = Items();
        Assert.NotEmpty(items);
        var loserSpeed = AxisB.CurSpeed;

        CatchB();
        Assert.Equal("1", ScoreA.text);
        Assert.True(ScoreA.gameObject.activeSelf);
        // The catcher's score is shown enlarged, above 4 on x, and goes back to scale 1 later in
        // the test.
        Assert.True(ScoreA.transform.localScale.x > 4);
        Assert.False(ScoreB.gameObject.activeSelf);
        Assert.Equal(1, Names().Count(n => n == "DieEffect(Clone)"));
        // After a catch the runners are placed half a lap apart.
        Assert.Equal(180, Math.Abs(Turn(Angle(AxisA), Angle(AxisB))), 1.0);
        Assert.Equal(30, AxisA.CurSpeed);
        Assert.Equal(loserSpeed, AxisB.CurSpeed);

        // Items present at the catch become unpickable at once and are gone within 1.1 s.
        Assert.All(items, i => Assert.False(i.CanBePicked));
        Run(1.1f);
        Assert.All(items, i => Assert.True(i == null));
        Assert.Equal(1, ScoreA.transform.localScale.x);
        Assert.Equal(0, Names().Count(n => n == "DieEffect(Clone)"));
    }

    [Fact]
    public void ComputerOpponent_InSingleModeJumpsRunnerAWithoutAKey()
    {
        // Single mode is the default: the computer is active and A's touch panel is hidden.
        Assert.True(Ai.activeSelf);
        Assert.False(PanelA.activeSelf);
        var jumps = 0;
        ClimbA.ClimbEvent += euler => jumps++;
        // 30 s of play gives the computer time to jump A at least once.
        Run(30);
        Assert.True(jumps > 0);
    }

    [Fact]
    public void Countdown_ShowsWholeSecondsThenTheResultInTheLeadersColour()
    {
        // In a two-second round, 1.5 s remain at 0.5 s, and the timer shows whole seconds, so it
        // reads 1.
        Shorten(2);
        Run(0.5f);
        Assert.Equal("1", Timer.text);
        // The catch gives A the lead, so the result should take A's colour.
        CatchB();
        // At about 2.1 s in all, the round is over.
        Run(1.6f);

        Assert.Equal("0", Timer.text);
        Assert.True(Restart.activeSelf);
        Assert.Equal(ScoreA.color, Restart.GetComponent<Image>().color);
        Assert.False(AxisA.gameObject.activeSelf);
        Assert.False(AxisB.gameObject.activeSelf);
        Assert.True(SingleToggle.gameObject.activeSelf && FriendToggle.gameObject.activeSelf);
    }

    [Fact]
    public void Countdown_ATieLeavesTheRestartButtonBlack()
    {
        PlayOut();
        Assert.True(Restart.activeSelf);
        // With no catch both scores stay equal, which counts as a tie.
        Assert.Equal(Color.black, Restart.GetComponent<Image>().color);
    }

    [Fact]
    public void ModeChoice_KeepsOneChoiceOnAndRestartPlaysTheChosenMode()
    {
        Host.Frame(frameTime);
        // After the first frame, with the round running, the mode toggles are hidden.
        Assert.False(FriendToggle.gameObject.activeSelf);
        PlayOut();
        Assert.True(SingleToggle.isOn);
        Assert.False(FriendToggle.isOn);

        // The toggles share a group: turning Friend on turns Single off and sets the mode.
        Click(FriendToggle);
        Assert.False(SingleToggle.isOn);
        Assert.Equal(GameMode.Friend, GameModeSystem.Instance.CurMode);
        Click(SingleToggle);
        Assert.False(FriendToggle.isOn);
        Assert.Equal(GameMode.Single, GameModeSystem.Instance.CurMode);
        // Turning the chosen Single off again turns Friend on and sets the mode back to Friend, so
        // one choice stays on.
        Click(SingleToggle);
        Assert.True(FriendToggle.isOn);
        Assert.Equal(GameMode.Friend, GameModeSystem.Instance.CurMode);

        // Restart plays the chosen mode: in friend mode the computer is off and A's panel shows,
        // and the timer starts again at 60.
        Restart.GetComponent<Button>().onClick.Invoke();
        Host.Frame(frameTime);
        Assert.Equal("60", Timer.text);
        Assert.False(Ai.activeSelf);
        Assert.True(PanelA.activeSelf);
        Assert.False(SingleToggle.isOn);
        Assert.True(FriendToggle.isOn);
    }

    [Fact]
    public void Restart_TheNewSceneRunsTheRoundsOnItsOwnGenerateSystem()
    {
        PlayOut();
        Restart.GetComponent<Button>().onClick.Invoke();
        Run(1);
        // After a restart, GenerateSystem.Instance is an active object of the new scene, and a
        // catch there is handled as in the first scene.
        Assert.True(GenerateSystem.Instance.gameObject.activeInHierarchy);

        CatchB();
        Assert.Equal("1", ScoreA.text);
        Assert.Equal(180, Math.Abs(Turn(Angle(AxisA), Angle(AxisB))), 1.0);
    }

    [Fact]
    public void ColoursAndSpinner_Turn()
    {
        var background = MainCamera.backgroundColor;
        // After 1.5 s (90 frames), the background colour has changed, the tint holds this fixed
        // colour and the spinner's z reads 210.
        Run(1.5f);
        Assert.NotEqual(background, MainCamera.backgroundColor);
        Assert.Equal(new Color(0.2f, 0.8f, 1), Tint.color);
        Assert.Equal(210, Spinner.localEulerAngles.z, 0.5);
    }

    [Fact]
    public void PropConveyor_PropsAppearAndGoAtTheDestructor()
    {
        Transform prop = null;
        // Waits up to six seconds for the first object whose name starts with Prop.
        for (int frame = 0; prop == null && frame < 6 * 60; frame++)
        {
            Host.Frame(frameTime);
            prop = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name.StartsWith("Prop"));
        }
        Assert.True(prop != null);
        // Within 2.5 s more it reaches the destructor and is destroyed, after which it compares
        // equal to null.
        Run(2.5f);
        Assert.True(prop == null);
    }

    [Fact]
    public void DebugKeys_SpeedEachRunnerUpAndDown()
    {
        // Q and W change A by 10, and O and P change B. From 30, Q gives A 40 and two O give B 50;
        // W and P then take each down by 10.
        Key(KeyCode.Q);
        Key(KeyCode.O);
        Key(KeyCode.O);
        Assert.Equal(40, AxisA.CurSpeed);
        Assert.Equal(50, AxisB.CurSpeed);
        Key(KeyCode.W);
        Key(KeyCode.P);
        Assert.Equal(30, AxisA.CurSpeed);
        Assert.Equal(40, AxisB.CurSpeed);
    }
}
