/*
 * Checks the rules behind the jobs: a start that refuses a scene without its parts, hits that are
 * refused, a finger that keeps its side, the computer's dodging, the TextSlammer's timing and the
 * spread of single-player opponents. Each test starts from SceneTests' fresh title scene and seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and refusals that the jobs rest on.
/// </summary>
public class RuleTests : SceneTests
{
    [Fact]
    public void AStartRefusesAScenesMissingParts()
    {
        // A scene holding only a game manager fails on its first step with this message, and a
        // lone kisser fails for lack of a tongue.
        Host.Register("no kissers", () => new GameObject("game manager", typeof(GameManager)));
        Host.Load("no kissers");
        Assert.Equal("Game manager could not find both kissers. Game cannot continue.", Assert.Throws<Exception>(Host.Step).Message);
        Host.Register("no tongue", () => new GameObject("kisser", typeof(Kisser)));
        Host.Load("no tongue");
        Assert.Equal("Wrong number of tongues found: 0", Assert.Throws<Exception>(Host.Step).Message);
    }

    [Fact]
    public void HitKisserRefusesAHitterMovingBackHeldOrOutOfAvant()
    {
        // Each refusal is tried in turn: moving back, being held by a tongue, and being killed.
        // None of them may leave the right kisser hit or out of Avant.
        Fight(GameState.GameMode.Multiplayer);
        Left.velocity = new Vector2(-0.1f, 0);
        Left.HitKisser(Right);
        Left.velocity = new Vector2();
        Left.AddTongueHit(Right.GetTongue());
        Left.HitKisser(Right);
        Left.RemoveTongueHit();
        Left.Kill();
        Left.HitKisser(Right);
        Assert.False(Right.IsBeingHit());
        Assert.Equal(Kisser.State.Avant, Right.GetState());
    }

    [Fact]
    public void AFingerKeepsItsSideForItsWholePress()
    {
        GameState.gameMode = GameState.GameMode.Multiplayer;
        Host.Load("level");
        Play("wait 0.1");
        // A press that starts on the left half keeps steering the left tongue even when it is
        // dragged far right, and the right target stays exactly where it was set.
        Right.MoveTongue(0.2f, 0.5f);
        Play("touch 1 300 360 800 0 0.5");
        Assert.True(Left.GetTongue().GetTargetPosition().x > 0.9f);
        Assert.Equal(new Vector2(0.2f, 0.5f), Right.GetTongue().GetTargetPosition());
    }

    [Fact]
    public void TheComputerSlipsAwayFromAHoldingTongue()
    {
        // A high holding tongue sends the computer's target below 0.4, and a low one sends it
        // above 0.6.
        Fight(GameState.GameMode.SinglePlayer);
        Left.MoveTongue(0.5f, 0.9f);
        Play("wait 2");
        Assert.True(Right.GetTongue().GetTargetPosition().y < 0.4f);
        Fight(GameState.GameMode.SinglePlayer);
        Left.MoveTongue(0.5f, 0.1f);
        Play("wait 2");
        Assert.True(Right.GetTongue().GetTargetPosition().y > 0.6f);
    }

    [Fact]
    public void TextSlammerHoldsEachTextThenFinishesOnce()
    {
        int finished = 0;
        Text text = null;
        Host.Register("slam", () =>
        {
            var slammer = new GameObject("slammer", typeof(TextSlammer), typeof(Text)).GetComponent<TextSlammer>();
            slammer.texts = new[] { "a", "b" };
            text = slammer.targetText = slammer.GetComponent<Text>();
            slammer.onFinish = new UnityEvent();
            slammer.onFinish.AddListener(() => finished++);
        });
        Host.Load("slam");
        // The first text shows by 1.2 seconds and the second by 1.3; the finish event fires only
        // after a further wait, and exactly once.
        Play("wait 1.2");
        Assert.Equal("a", text.text);
        Play("wait 0.1");
        Assert.Equal("b", text.text);
        Play("wait 0.5");
        Assert.Equal(0, finished);
        Play("wait 0.1", "wait 2");
        Assert.Equal(1, finished);
    }

    [Fact]
    public void TheSinglePlayerOpponentCanBeAnyPerson()
    {
        Play("click solo");
        var start = Find<StartGameButton>();
        var seen = new HashSet<string>();
        // Forty clicks with the fixed seed must reach every person at least once.
        for (int i = 0; i < 40; i++)
        {
            start.Click();
            seen.Add(GameState.rightSprite.name);
        }
        Assert.Equal(Scenes.people.Length, seen.Count);
    }
}
