/*
 * Plays the Flappy mini-game through taps and frame runs and checks its label, hearts, rock
 * spawning, lives and the level each outcome loads. A win goes to Main, a death reloads Flappy,
 * and the last life goes to Over. The score target, lives and extra life are set in `Globals`
 * before loading, so the scene reads them on start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlappyTests : GameTest
{
    /// <summary>
    /// Looked up again on every access, so after a reload it returns the new scene's instance.
    /// </summary>
    FlappyGenerate Game => Find<FlappyGenerate>();

    /// <summary>
    /// `Skip(1)` drops the parent's own transform, which `GetComponentsInChildren` lists first.
    /// </summary>
    static string ChildNames(GameObject parent) =>
        string.Join(",", parent.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.gameObject.name));

    [Fact]
    public void AWonRoundLoadsMain()
    {
        Load("Flappy");
        Assert.Same(Game, FlappyGenerate.GetInstance());
        // With no stored target the goal is 1 point, written in the singular.
        Assert.Equal("Get 1 Point!\nTap To Start", Game.scoreLabel.text);

        Tap("Jump");
        Assert.Equal("Score: 0", Game.scoreLabel.text);
        Engine.Run(1f);
        // One second into the round, a single rock set has spawned under root.
        Assert.Equal("rocks(Clone)", ChildNames(Find("root")));

        FlappyGenerate.IncrementScore();
        Engine.Run(0.1f);
        Assert.Equal("Score: 1", Game.scoreLabel.text);
        // Reaching the target marks the round won and flags the next level to continue, without
        // setting continue itself.
        Assert.True(FlappyGenerate.won && Globals.GetContinueGameNext() && !Globals.GetContinueGame());

        Tap("Die", 0.9f);
        Assert.Contains("Playing chime", Log);
        // Dying after a win plays the chime, but the level is still Flappy 0.9 s later; it has
        // become Main by 1.1 s.
        Assert.Equal("Flappy", Application.loadedLevelName);
        Engine.Run(0.2f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(3, Globals.GetLives());
    }

    [Fact]
    public void TheLabelAndHeartsFollowTheTargetAndLivesLeft()
    {
        Globals.SetFlappyScore(3);
        Globals.SetLives(1);
        Load("Flappy");

        // A target of 3 switches the label to the plural "Points".
        Assert.Equal("Get 3 Points!\nTap To Start", Game.scoreLabel.text);
        // With one life left, only the third heart is shown.
        Assert.Equal(new[] { false, false, true, false }, new[] { Game.life1, Game.life2, Game.life3, Game.life4 }.Select(g => g.activeSelf));
    }

    [Fact]
    public void EveryFifthPointBringsTheOtherRocks()
    {
        Load("Flappy");
        Tap("Jump");
        Globals.flappyScoreNow = 5;
        Globals.SetFlappyScore(10);
        Engine.Run(1f);

        // A current score of 5 switches the spawned rocks to the second set.
        Assert.Equal("rocks2(Clone)", ChildNames(Find("root")));
    }

    [Fact]
    public void ADeathLosesALifeItsHeartFallsAndFlappyLoadsAgain()
    {
        Load("Flappy");
        var heart = Game.life1;
        Tap("Die");
        Tap("Die");
        FlappyGenerate.IncrementScore();
        // Points scored after dying are not counted.
        Assert.Equal(0, Globals.flappyScoreNow);

        Engine.Run(1.7f);
        Assert.Equal(2, Globals.GetLives());
        Assert.Equal(-1.5f, heart.transform.position.y);
        Assert.Single(Log.Split('\n'), l => l.StartsWith("Playing sharppunch"));
        // The second Die tap costs no second life: one punch sound, and Flappy is loaded only
        // twice (the first load and one reload).
        Assert.Equal(2, Log.Split('\n').Count(l => l == "Loaded level Flappy"));
        // `Game` now finds the reloaded scene, where the lost life's heart starts hidden.
        Assert.False(Game.life1.activeSelf);
    }

    [Fact]
    public void TheLastLifeLostLoadsOver()
    {
        Globals.SetLives(1);
        Load("Flappy");
        Tap("Die", 1.8f);

        Assert.Equal(0, Globals.GetLives());
        Assert.Equal("Over", Application.loadedLevelName);
    }

    [Fact]
    public void TheExtendersExtraLifeFallsFirstAndComesBack()
    {
        // An extender deadline one hour past the current real time keeps the extender active, so
        // the fourth heart shows.
        Globals.lifeExtenderTimeLeft = Globals.GetRealTime() + 3600;
        Globals.extraLife = 1;
        Load("Flappy");
        var (first, extra) = (Game.life1, Game.life4);
        Assert.True(extra.activeSelf);
        Tap("Die", 1.7f);

        Assert.Equal(3, Globals.GetLives());
        Assert.Equal(0, Globals.extraLife);
        // The death uses up the extra life, so lives stay at 3. Only the extra heart falls to
        // -1.5, while the first stays at 0.
        Assert.Equal((0f, -1.5f), (first.transform.position.y, extra.transform.position.y));
        Assert.False(Game.life4.activeSelf);
    }
}

