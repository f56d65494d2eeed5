/*
 * Runs the game's scenes through a host that loads them by name and steps their frames, feeds them
 * scripted input lines, and checks the result each job of the game should give. SceneTests resets
 * shared static state and loads the title scene before every test, so each test starts from the
 * same random seed and with no chosen sprites. Test parallelization is switched off because every
 * test shares that static state. Its helpers find scene objects, tell the two kissers apart by
 * direction, load a level past its countdown and set up a tongue reaching a face. JobTests builds
 * on them and reads private renderer state by reflection where the game exposes none.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on the example's title screen, and drives it with the example's input.
/// </summary>
public abstract class SceneTests
{
    protected SceneTests()
    {
        // A fixed seed makes anything drawn from UnityEngine.Random come out the same in every
        // test.
        UnityEngine.Random.InitState(1);
        // The chosen sprites are static and would outlive a test; with the right one null, the
        // level falls back to the default head that the level test expects.
        GameState.leftSprite = GameState.rightSprite = null;
        Scenes.Register();
        Host.Load("title");
    }

    /// <summary>
    /// Lines run in the given order, and each one acts on the scene as the earlier lines left it,
    /// so waits add up across calls.
    /// </summary>
    public static void Play(params string[] lines)
    {
        foreach (var line in lines)
        {
            Program.Play(line);
        }
    }

    public static T Find<T>() where T : Object
    {
        return (T)Object.FindObjectOfType(typeof(T));
    }

    /// <summary>
    /// Left is the single kisser whose direction is Right, and Right the one whose direction is
    /// Left; Single throws unless exactly one kisser matches, so a scene with none or two fails the
    /// test.
    /// </summary>
    public static Kisser Left
    {
        get { return ((Kisser[])Object.FindObjectsOfType(typeof(Kisser))).Single(k => k.direction == Kisser.Direction.Right); }
    }

    public static Kisser Right
    {
        get { return ((Kisser[])Object.FindObjectsOfType(typeof(Kisser))).Single(k => k.direction == Kisser.Direction.Left); }
    }

    /// <summary>
    /// The mode is set before loading so the level is built for it. The 4.4 wait runs past the
    /// countdown, which the level test sees reading KISS! after 0.1 + 4.2 seconds.
    /// </summary>
    public static void Fight(GameState.GameMode mode)
    {
        GameState.gameMode = mode;
        Host.Load("level");
        Play("wait 4.4");
    }

    /// <summary>
    /// The kissers 7.5 apart; the left tongue reaches high onto the right face, the right one
    /// stays short and low.
    /// </summary>
    public static void Reach(float leftVelocity)
    {
        // At a left velocity of 0 the left kisser counts as hitting the right body and a smooch
        // starts. At a negative velocity HitKisser refuses the hit, so only the tongue rests on
        // the face, as the two tests that call this show.
        Left.transform.position = new Vector3(-3.75f, 0, 0);
        Right.transform.position = new Vector3(3.75f, 0, 0);
        Left.velocity = new Vector2(leftVelocity, 0);
        Left.MoveTongue(1, 1);
        Right.MoveTongue(0.2f, 0);
    }

}

/// <summary>
/// One test a job of the game, through the example's scenes, its input and the stand-in's frames.
/// </summary>
public class JobTests : SceneTests
{
    static string WinText()
    {
        return Find<GameManager>().winText.targetText.text;
    }

    static float Block(Kisser kisser)
    {
        // GetField gives null if the private field is renamed, and the cast throws if its type
        // changes; either way the test fails rather than reading a wrong value.
        var field = typeof(TongueRendererSimple).GetField("blockTarget", BindingFlags.Instance | BindingFlags.NonPublic);
        return (float)field.GetValue(kisser.GetComponentInChildren<TongueRendererSimple>());
    }

    [Fact]
    public void TitleSetsTheModeAndOpensCharacterSelect()
    {
        Play("click multi");
        Assert.Equal(GameState.GameMode.Multiplayer, GameState.gameMode);
        Assert.NotNull(Find<SpriteWheel>());
        // The title is reloaded so the second button is tried from a fresh title screen.
        Host.Load("title");
        Play("click solo");
        Assert.Equal(GameState.GameMode.SinglePlayer, GameState.gameMode);
        Assert.NotNull(Find<SpriteWheel>());
    }

    [Fact]
    public void CharacterSelectPicksFromTheWheelsAndStartStoresBoth()
    {
        Play("click multi", "wait 4");
        var start = Find<StartGameButton>();
        var before = start.leftPicker.GetCurrentSprite();
        // A drag followed by a wait lets the wheel settle on another sprite, which must also be
        // the one its renderer shows.
        Play("mouse 200 100 0 100 1", "wait 3");
        var left = start.leftPicker.GetCurrentSprite();
        Assert.NotSame(before, left);
        Assert.Same(left, start.leftPicker.spriteChanger.renderer.sprite);
        var right = start.rightPicker.GetCurrentSprite();
        Play("click start");
        // Start stores the wheels' current picks by reference, so the same sprite objects must
        // come back.
        Assert.Same(left, GameState.leftSprite);
        Assert.Same(right, GameState.rightSprite);
        Assert.NotNull(Find<GameManager>());
    }

    [Fact]
    public void LevelShowsTheHeadsCountsDownAndTheKissersStopShort()
    {
        // An 8 by 8 texture named Ada lets the test tell the chosen left head from the right one,
        // which has no choice and uses the default.
        GameState.leftSprite = Sprite.Create(new Texture2D(8, 8) { name = "Ada" }, new Rect(0, 0, 8, 8), new Vector2(), 100);
        GameState.gameMode = GameState.GameMode.Multiplayer;
        Host.Load("level");
        Play("wait 0.1");
        Assert.Equal(60, Application.targetFrameRate);
        var left = Left.gameObject.GetComponentsInChildren<HeadSplitter>().Select(h => h.GetComponent<SpriteRenderer>()).ToArray();
        var right = Right.gameObject.GetComponentsInChildren<HeadSplitter>().Select(h => h.GetComponent<SpriteRenderer>()).ToArray();
        Assert.All(left, r => Assert.Equal("Ada", r.sprite.texture.name));
        Assert.All(right, r => Assert.Equal("default", r.sprite.texture.name));
        // Each head is split into parts; an 8-pixel sprite gives parts 4 pixels high.
        Assert.Equal(4, left[0].sprite.rect.height);
        // The parts of one head, and the matching parts of the two heads, draw at sorting orders
        // of opposite sign.
        Assert.Equal(-left[0].sortingOrder, left[1].sortingOrder);
        Assert.Equal(-left[0].sortingOrder, right[0].sortingOrder);

        // Two TextSlammers exist, and the countdown is whichever one is not the win text.
        var countdown = ((TextSlammer[])Object.FindObjectsOfType(typeof(TextSlammer))).Single(s => s != Find<GameManager>().winText);
        Assert.Equal("3", countdown.targetText.text);
        Play("wait 4.2");
        Assert.Equal("KISS!", countdown.targetText.text);
        // At KISS! the left kisser still stands at -7, and one second later it has moved right.
        Assert.Equal(-7, Left.transform.position.x);
        Play("wait 1");
        Assert.True(Left.transform.position.x > -7);
        // After five more seconds the right kisser no longer moves (equal to two decimals), and
        // the two stop at least 8.5 apart.
        Play("wait 5");
        var x = Right.transform.position.x;
        Play("wait 1");
        Assert.Equal(x, Right.transform.position.x, 2);
        Assert.True(x - Left.transform.position.x >= 8.5f);
    }

    [Fact]
    public void MouseAndFingersSteerTheTongueOfTheirSide()
    {
        GameState.gameMode = GameState.GameMode.Multiplayer;
        Host.Load("level");
        // In multiplayer a finger on the right of the screen steers only the right tongue up and
        // forward and leaves the left one low.
        Play("wait 0.1", "touch 2 1000 360 -200 100 0.2");
        Assert.True(Right.GetTongue().GetTargetPosition().x > 0.7f);
        Assert.True(Right.GetTongue().GetTargetPosition().y > 0.6f);
        Assert.True(Left.GetTongue().GetTargetPosition().x < 0.5f);
        var left = Left.GetTongue().GetTargetPosition();
        var right = Right.GetTongue().GetTargetPosition();
        // The mouse input between the two "key m" lines must move both tongue targets forward.
        Play("key m", "mouse 300 360 100 0 0.2", "key m");
        Assert.True(Left.GetTongue().GetTargetPosition().x > left.x);
        Assert.True(Right.GetTongue().GetTargetPosition().x > right.x);

        // The mode changes without reloading; a touch on the right half now steers the left
        // tongue, lowering its target by more than 0.1.
        GameState.gameMode = GameState.GameMode.SinglePlayer;
        left = Left.GetTongue().GetTargetPosition();
        Play("touch 3 1000 360 0 -100 0.2");
        Assert.True(Left.GetTongue().GetTargetPosition().y < left.y - 0.1f);
    }

    [Fact]
    public void TheComputerReachesInSinglePlayerOnly()
    {
        // Without the computer, the right target stays at 0.5 or less; in single player it sits at
        // 0.8 after one second.
        GameState.gameMode = GameState.GameMode.Multiplayer;
        Host.Load("level");
        Play("wait 1");
        Assert.True(Right.GetTongue().GetTargetPosition().x <= 0.5f);
        GameState.gameMode = GameState.GameMode.SinglePlayer;
        Host.Load("level");
        Play("wait 1");
        Assert.Equal(0.8f, Right.GetTongue().GetTargetPosition().x, 2);
    }

    [Fact]
    public void TonguesHoldAndPushEachOtherAndTheLongerOneBlocks()
    {
        Fight(GameState.GameMode.Multiplayer);
        // After two seconds each tongue reports the other as the one it hits.
        Play("wait 2");
        Assert.Same(Right.GetTongue(), Left.GetTongueHitting());
        Assert.Same(Left.GetTongue(), Right.GetTongueHitting());
        var x = Right.transform.position.x;
        // Pushing the left tongue forward drives the right kisser back by more than 0.3, and only
        // the left tongue is marked to block (1 against 0).
        Play("touch 1 300 360 300 0 0.3");
        Assert.True(Right.transform.position.x > x + 0.3f);
        Assert.Equal(1, Block(Left));
        Assert.Equal(0, Block(Right));

        // Short tongues at opposite heights part, so the contact ends and the left block falls
        // back to 0.
        Left.MoveTongue(0.2f, 1);
        Right.MoveTongue(0.2f, 0);
        Play("wait 0.3");
        Assert.False(Left.IsHittingTongue());
        Assert.Null(Right.GetTongueHitting());
        Assert.Equal(0, Block(Left));
    }

    [Fact]
    public void ATongueRestingOnTheFaceShakesItAndKnocksItBack()
    {
        Fight(GameState.GameMode.Multiplayer);
        Reach(-0.1f);
        // The face shakes at once, but the kisser only starts moving back between 0.1 and 0.3
        // seconds, and stays in Avant while it does.
        Play("wait 0.1");
        Assert.True(Right.GetComponentInChildren<Shaker>().shakiness > 0);
        Assert.False(Right.IsMovingBackwards());
        Play("wait 0.2");
        Assert.True(Right.IsMovingBackwards());
        Assert.Equal(Kisser.State.Avant, Right.GetState());
    }

    [Fact]
    public void AKisserPushedPastItsBorderLosesAndOneFarOutIsRemoved()
    {
        Fight(GameState.GameMode.Multiplayer);
        // Placing the right kisser at 8.1 puts it past its border, so within one frame span the
        // left side wins and the right is Dead.
        Right.transform.position = new Vector3(8.1f, 0, 0);
        Play("wait 0.1");
        Assert.Equal("LEFT PLAYER\nWINS THE KISS", WinText());
        Assert.Equal(Kisser.State.Won, Left.GetState());
        Assert.Equal(Kisser.State.Dead, Right.GetState());
        // Three seconds later every kisser and every tongue segment has been removed from the
        // scene.
        Play("wait 3");
        Assert.Empty(Object.FindObjectsOfType(typeof(Kisser)));
        Assert.Empty(Object.FindObjectsOfType(typeof(TongueSegment)));
    }

    [Fact]
    public void ABodyHitStartsTheSmoochAndTheHitterWins()
    {
        Fight(GameState.GameMode.Multiplayer);
        // A body hit gives a smooch and the win text at once; 1.2 seconds later both kissers
        // smother, the left one past x = 2 and both below y = 0.
        Reach(0);
        Play("wait 0.1");
        Assert.Equal(Kisser.State.Smooch, Left.GetState());
        Assert.True(Right.GetWasSmooched());
        Assert.Equal("LEFT PLAYER\nWINS THE KISS", WinText());
        Play("wait 1.2");
        Assert.Equal(Kisser.State.Smother, Left.GetState());
        Assert.Equal(Kisser.State.Smother, Right.GetState());
        Assert.True(Left.transform.position.x > 2);
        Assert.True(Left.transform.position.y < 0 && Right.transform.position.y < 0);
    }

    [Fact]
    public void RoundEndStopsTheControlsAndShowsTheButtonsAfterTwoSeconds()
    {
        Fight(GameState.GameMode.Multiplayer);
        // Labels start at their target heights and return to their start points once the round
        // ends.
        var labels = Find<LabelTongues>().things;
        Assert.All(labels, t => Assert.Equal(t.targetLocation.position.y, t.thing.position.y));
        Right.transform.position = new Vector3(8.1f, 0, 0);
        // At 1.5 seconds after the loss the controls are off, but a rematch click does nothing
        // because the buttons are not yet interactable.
        Play("wait 1.5");
        Assert.False(Find<TouchController>().enabled);
        Assert.False(Find<AIController>().enabled);
        Assert.All(labels, t => Assert.Equal(t.startPoint.y, t.thing.position.y));
        var manager = Find<GameManager>();
        Play("click rematch");
        Assert.Same(manager, Find<GameManager>());
        // By 2.1 seconds the buttons work, and rematch loads a fresh level with a new GameManager.
        Play("wait 0.6");
        Assert.True(manager.buttonGroup.interactable);
        Play("click rematch");
        Assert.NotSame(manager, Find<GameManager>());
        // A second round is lost the same way, and select then returns to character select.
        Play("wait 4.4");
        Right.transform.position = new Vector3(8.1f, 0, 0);
        Play("wait 2.1", "click select");
        Assert.NotNull(Find<SpriteWheel>());
    }
}
