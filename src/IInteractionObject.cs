using UnityEngine;

// To add a new IInteractionObject, simply extend this class and override the Interact(PlayerController sender) and Active() methods.
public class IInteractionObject : MonoBehaviour {
    // Stuff interactables have in common

    // Override this
    public virtual void Interact(PlayerController sender) {

    }

    // Override this
    public virtual bool Active() {
        // By default nothing is active. GameController and PulsingSpotlight treat inactive
        // machines as a broken rhythm through CheckMachines.
        return false;
    }
}
