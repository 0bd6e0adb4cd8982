/*
 * Checks GameController's win and loss rules, the resource choice for NONE, and the spotlight's
 * fade stages. Each test loads heart, sets public fields directly and plays lines. A value of -1
 * turns off a win or loss condition, and the scene changes only once the enabled conditions are
 * met.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

public class RuleTests
{
    [Fact]
    public void VictoryNeedsEveryEnabledConditionAndAtLeastOne()
    {
        Game.Load("heart");
        var game = Find<GameController>("GameController");
        // With the beat goal off and no other win condition on, 110 lines keep the game in heart,
        // because at least one condition must be enabled.
        game.RequiredBeatsToWin = -1;
        Play("110");
        Assert.Equal("heart", Game.Scene);
        game.RequiredBeatsToWin = 2;
        // With both conditions on, reaching the beats does not win until the time condition is
        // also turned off.
        game.TimeToSurviveTotal = 100;
        Play("1");
        Assert.Equal("heart", Game.Scene);
        game.TimeToSurviveTotal = -1;
        Play("1");
        Assert.Equal("menu", Game.Scene);
    }

    [Fact]
    public void LossCountsMissesWithGreaterThanAndTimeWithAtLeast()
    {
        Game.Load("heart");
        var game = Find<GameController>("GameController");
        game.TimeToDieAfterLastPulse = -1;
        // Misses must exceed the limit, so with a limit of 2 the loss comes on the third miss.
        game.PulsesToMiss = 2;
        Find<GenericIObject>("Gauge").maxTime = 0.1f;
        Until(() => Game.Scene != "heart");
        Assert.Equal(3, game.PulsesMissedTotal);

        Game.Load("heart");
        game = Find<GameController>("GameController");
        Play("1");
        game.TimeToDieAfterLastPulse = 1;
        // A time since the last pulse equal to the limit is already enough to lose.
        game.PassedTimeSincePulse = 1;
        Play("1");
        Assert.Equal("gameover", Game.Scene);
    }

    [Fact]
    public void NoneChoosesARealResource()
    {
        Game.Load("heart");
        Play("1");
        var consumer = Find<GenericIObjectConsumer>("Consumer1");
        var dispenser = Find<GenericIObjectDispenser>("RedDispenser");
        Assert.Contains(consumer.RequiredRessource, consumer.PossibleRessources);
        // Sixty draws are expected to hit every possible resource. ChangeResource(NONE) never
        // keeps NONE, and over 60 calls it yields each of the three colours.
        var chosen = Enumerable.Range(0, 60).Select(i => consumer.RandomRessource()).Distinct();
        Assert.Equal(consumer.PossibleRessources.OrderBy(r => r), chosen.OrderBy(r => r));
        var given = Enumerable.Range(0, 60).Select(i => { dispenser.ChangeResource(Ressource.NONE); return dispenser.Ressource; }).Distinct();
        Assert.Equal(new[] { Ressource.RedBalls, Ressource.BlueBalls, Ressource.YellowBalls }, given.OrderBy(r => r));
    }

    [Fact]
    public void SpotlightDiesDownInStagesAndOnlyReviveBringsItBack()
    {
        Game.Load("heart");
        // Disabling GameController keeps the emptied gauge from ending the game while the light
        // passes through its stages.
        Find<GameController>("GameController").enabled = false;
        var gauge = Find<GenericIObject>("Gauge");
        var light = Find<PulsingSpotlight>("Spotlight");
        Play("1");
        gauge.timeLeft = 0;
        Play("1");
        Until(() => light.Status != PulsingSpotlight.State.SinglePulse);
        Assert.Equal(PulsingSpotlight.State.FadeToDeath, light.Status);
        Until(() => light.Status != PulsingSpotlight.State.FadeToDeath);
        Assert.Equal(PulsingSpotlight.State.Dead, light.Status);
        // Refilling the gauge does not bring a Dead light back; only Revive does.
        gauge.Interact(null);
        Play("10");
        Assert.Equal(PulsingSpotlight.State.Dead, light.Status);
        light.Revive();
        Play("1");
        Assert.Equal(PulsingSpotlight.State.Normal, light.Status);
    }
}
