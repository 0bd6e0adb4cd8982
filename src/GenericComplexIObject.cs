/*
 * A timed interactable that both players must use before its timer refills to maxTime, while a bar
 * sprite slides from x 0.75 to -0.75 as the time runs out. Interact records who pressed by
 * playerId and tints that player's indicator until the pair is complete.
 */
using UnityEngine;

// To add a new IInteractionObject, simply extend this class and override the Interact(PlayerController sender) and Active() methods.
public class GenericComplexIObject : IInteractionObject {
    // Stuff interactables have in common
    public float timeLeft;
    public float maxTime = 5.0f;
    public SpriteRenderer Visualizer;

    private bool player1;
    private bool player2;

    public SpriteRenderer p1Indicator;
    public SpriteRenderer p2Indicator;

    public int StartTime = -1;
    public override bool Active() {
        if (timeLeft > 0) {
            return true;
        } else {
            return false;
        }
    }

    public override void Interact(PlayerController sender) {
        if (sender != null && sender.playerId == string.Empty) {
            player1 = true;
            p1Indicator.color = new Color(1, 0, 0);
        } else if (sender != null) {
            player2 = true;
            p2Indicator.color = new Color(0, 0, 1);
        }
        if (player1 && player2) {
            timeLeft = maxTime;
            Visualizer.transform.localPosition = new Vector2(0.75f, Visualizer.transform.localPosition.y);
            p1Indicator.color = new Color(1, 1, 1);
            p2Indicator.color = new Color(1, 1, 1);
            player1 = player2 = false;
        }
    }

    /// <summary>
    /// With StartTime below 0, both flags are set and Interact(null) skips the per-player branches,
    /// so the timer starts full.
    /// </summary>
    public void Start() {
        if (StartTime < 0) {
            player1 = player2 = true;
            Interact(null);
        }
    }

    void Update() {
        timeLeft -= Time.deltaTime;
        // Example: 2.5 of 5 seconds left gives t 0.5 and x 0. Lerp clamps t, so an overshoot below
        // zero still rests at -0.75.
        Visualizer.transform.localPosition = new Vector2(Mathf.Lerp(0.75f, -0.75f, 1-timeLeft/maxTime), Visualizer.transform.localPosition.y );
        if (timeLeft < 0) {
            timeLeft = 0;
        }
    }
}
