/*
 * A machine that stays active while its timer runs and is refilled only when a player hands in the
 * resource it asks for. Start picks or keeps the required type and sets the matching sprite, and
 * Update winds a needle from -125 to 125 degrees as the time drains.
 */
using UnityEngine;

// To add a new IInteractionObject, simply extend this class and override the Interact(PlayerController sender) and Active() methods.
public class GenericIObjectConsumer : IInteractionObject {
    // Stuff interactables have in common
    public float timeLeft;
    public float maxTime = 5.0f;
    public SpriteRenderer Visualizer;
    public Ressource RequiredRessource;
    public GameObject Rotator;
    public int StartTime = -1;

    public Ressource[] PossibleRessources;

    /// <summary>
    /// Expects a non-null sender. A player holding nothing or the wrong type leaves the timer
    /// unchanged, and a match destroys the held item and refills to maxTime.
    /// </summary>
    public override void Interact(PlayerController sender) {
        // Remove the ressource from the Player's hand
        RessourceScript rs = sender.GetComponentInChildren<RessourceScript>();
        if (rs == null || rs.Ressource != RequiredRessource) {
            return;
        }
        rs.Remove();
        timeLeft = maxTime;
    }
    public void Start() {
        if (StartTime < 0) {
            timeLeft = maxTime;
        }
        // NONE means pick at random from PossibleRessources, which must then hold at least one
        // entry.
        if (RequiredRessource == Ressource.NONE) {
            ChangeRequiredRessource(RandomRessource());
        } else {
            ChangeRequiredRessource(RequiredRessource);
        }
    }
    public void ChangeRequiredRessource(Ressource r) {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        RequiredRessource = r;
        switch (r) {
            case Ressource.BlueBalls:
                sr.sprite = Resources.Load<Sprite>("Sprites/Maschine3");
                break;
            case Ressource.RedBalls:
                sr.sprite = Resources.Load<Sprite>("Sprites/Maschine2");
                break;
            case Ressource.YellowBalls:
                sr.sprite = Resources.Load<Sprite>("Sprites/Maschine1");
                break;
            case Ressource.NONE:
                break;
            default:
                break;
        }
    }

    public Ressource RandomRessource() {
        return PossibleRessources[UnityEngine.Random.Range(0, PossibleRessources.Length)];
    }

    public override bool Active() {
        if (timeLeft > 0) {
            return true;
        } else {
            return false;
        }
    }

    void Update() {
        timeLeft -= Time.deltaTime;
        if (timeLeft > 0) {
            // Example: 2.5 of 5 seconds left gives -125 + 0.5 * 250 = 0 degrees, the needle
            // upright.
            Rotator.transform.localRotation = Quaternion.Euler(0, 0, -125 + (1 - timeLeft / maxTime) * 250);
        } else {
            // Once empty, the needle is pinned at 125 degrees instead of being lerped.
            Rotator.transform.localRotation = Quaternion.Euler(0, 0, 125);
        }
        if (timeLeft < 0) {
            timeLeft = 0;
        }
    }
}
