/*
 * Drives one StatusManager and one GenericIObject directly through Engine.Step, with no scene
 * loaded. It checks that the manager raises Pulse while the machine runs. Once the machine has run
 * down, the manager raises AntiPulse and starts its AudioSource, and after Interact restarts the
 * machine it pulses again with the audio stopped.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HeartbeatTests
{
    [Fact]
    public void PulsesWhileTheMachineRunsAndMissesOnceItStops()
    {
        Engine.Clear();
        var heart = new GameObject("StatusManager").AddComponent<StatusManager>();
        heart.AS = heart.gameObject.AddComponent<AudioSource>();
        var gauge = new GameObject("Gauge") { tag = "InteractionObject" };
        gauge.AddComponent<SpriteRenderer>();
        var machine = gauge.AddComponent<GenericIObject>();
        machine.PossibleSprites = new[] { new Sprite() };
        machine.Rotator = new GameObject("Rotator");
        machine.maxTime = 2;
        Engine.Step(0.02f);
        int pulses = 0, missed = 0;
        heart.Pulse += () => pulses++;
        heart.AntiPulse += () => missed++;
        for (int i = 0; i < 90; i++) Engine.Step(0.02f);
        Assert.Equal((3, 0), (pulses, missed));
        for (int i = 0; i < 60; i++) Engine.Step(0.02f);
        Assert.False(heart.AS.isPlaying);
        int before = pulses;
        // 160 steps of 0.02 are 3.2 seconds with the machine stopped, which is long enough for at
        // least six misses.
        for (int i = 0; i < 160; i++) Engine.Step(0.02f);
        Assert.Equal(before, pulses);
        Assert.True(missed >= 6);
        Assert.True(heart.AS.isPlaying);
        machine.Interact(null);
        for (int i = 0; i < 30; i++) Engine.Step(0.02f);
        Assert.Equal(before + 1, pulses);
        Assert.False(heart.AS.isPlaying);
    }
}
