/*
 * Tracks beats, missed pulses and survival times from StatusManager's Pulse and AntiPulse events,
 * and turns them into a win or a loss. Every frame Update checks victory, then loss, then adds the
 * frame's time to the timers, so each check sees the totals from the previous frame. Victory and
 * GameOver print a message and, when a scene name is set, load that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

    public int BeatsTotal;
    public int BeatsWithoutInterruption;
    public float TimeSurvivedTotal;
    public float TimeSurvivedWithoutInterruption;
    public float PassedTimeSincePulse;
    public int PulsesMissedInSequence;
    public int PulsesMissedTotal;

    // Victory conditions
    public int RequiredBeatsToWin = -1;
    public float TimeToSurviveTotal = -1.0f;
    public float TimeToSurviveWithoutMissingAPulse = -1.0f;
    public float RequiredBeatsWithoutInterruption = -1.0f;

    // Loss conditions

    public float TimeToDieAfterLastPulse = 3;
    public int PulsesToMissInSequence = -1;
    public int PulsesToMiss = -1;

    // Next scene

    public string NextScene = string.Empty;
    public string GameOverScene = string.Empty;

    // Use this for initialization
    void Start () {
        StatusManager.Instance.AntiPulse += AntiPulse;
        StatusManager.Instance.Pulse += Pulse;
    }
	
    /// <summary>
    /// A condition set to -1 or lower is switched off and counts as met. Because &amp;&amp; binds
    /// tighter than ||, each test reads (enabled &amp;&amp; reached) || disabled. The innermost
    /// check still needs at least one enabled condition, so with all four at -1 the level is never
    /// won. Example: RequiredBeatsToWin 10 with the rest at -1 wins on the tenth Pulse.
    /// </summary>
    void CheckForVictory() {
        if ((RequiredBeatsToWin > -1) && BeatsTotal >= RequiredBeatsToWin || RequiredBeatsToWin <= -1) {
            if ((RequiredBeatsWithoutInterruption > -1.0f) &&  BeatsWithoutInterruption >= RequiredBeatsWithoutInterruption || RequiredBeatsWithoutInterruption <= -1.0f) {
                if ((TimeToSurviveTotal > -1.0f) && TimeSurvivedTotal >= TimeToSurviveTotal || TimeToSurviveTotal <= -1.0f) {
                    if ((TimeToSurviveWithoutMissingAPulse > -1.0f) && TimeSurvivedWithoutInterruption >= TimeToSurviveWithoutMissingAPulse || TimeToSurviveWithoutMissingAPulse <= -1.0f) {
                        if (RequiredBeatsToWin > -1 || RequiredBeatsWithoutInterruption > -1.0f || TimeToSurviveTotal > -1.0f || TimeToSurviveWithoutMissingAPulse > -1.0f) {
                            Victory();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Missed pulses are compared with strict greater-than. With PulsesToMissInSequence 2, the
    /// third AntiPulse in a row with no Pulse between them ends the game. With the default
    /// TimeToDieAfterLastPulse of 3, three seconds without a Pulse also lose.
    /// </summary>
    void CheckForLoss() {
        if (TimeToDieAfterLastPulse > -1 && PassedTimeSincePulse >= TimeToDieAfterLastPulse || ((PulsesToMissInSequence > -1 && PulsesMissedInSequence > PulsesToMissInSequence) || (PulsesToMiss > -1 && PulsesMissedTotal > PulsesToMiss))) {
            GameOver();
        }
    }

    void Victory() {
        print("You won!");
        if (!string.IsNullOrEmpty(NextScene)) {
            SceneManager.LoadScene(NextScene);
        }
    }

    void GameOver() {
        print("You're D.E.A.D.");
        if (!string.IsNullOrEmpty(GameOverScene)) {
            SceneManager.LoadScene(GameOverScene);
        }
    }

    private void Update() {
        CheckForVictory();
        CheckForLoss();
        TimeSurvivedTotal += Time.deltaTime;
        PassedTimeSincePulse += Time.deltaTime;
        if (StatusManager.Instance.CheckMachines()) {
            TimeSurvivedWithoutInterruption += Time.deltaTime;
        }
    }

    void Pulse() {
        BeatsTotal += 1;
        BeatsWithoutInterruption += 1;
        PulsesMissedInSequence = 0;
        PassedTimeSincePulse = 0;
    }

    void AntiPulse() {
        BeatsWithoutInterruption = 0;
        TimeSurvivedWithoutInterruption = 0;
        PulsesMissedTotal += 1;
        PulsesMissedInSequence += 1;
    }
}
