/*
 * A resource item of one type that a player can pick up: Interact parents it to a player whose
 * hands are empty, and Remove destroys it when a machine consumes it. CreateColor tints the sprite
 * blue, red or yellow by type, and white otherwise.
 */
using UnityEngine;

public class RessourceScript : IInteractionObject {
    public Ressource Ressource;

    public void CreateColor() {
        var color = Color.white;
        switch (Ressource) {
            case Ressource.BlueBalls:
                color = Color.blue;
                break;
            case Ressource.RedBalls:
                color = Color.red;
                break;
            case Ressource.YellowBalls:
                color = Color.yellow;
                break;
            default:
                break;
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        sr.color = color;
    }

    public void Remove() {
        Destroy(gameObject);
    }

    public override bool Active() {
        return true;
    }

    public override void Interact(PlayerController sender) {
        Component res = sender.gameObject.GetComponentInChildren(typeof(RessourceScript));
        if (res == null) {
            // While carried, gravity is off and the radius-0.5 colliders become triggers, and
            // PlayerController.FixedUpdate then positions the item above the player.
            transform.SetParent(sender.transform);

            Rigidbody2D mRigidbody = GetComponent<Rigidbody2D>();
            mRigidbody.gravityScale = 0.0f;
            CircleCollider2D[] colliders = GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D mC in colliders) {
                if (mC.radius == 0.5f) {
                    mC.isTrigger = true;
                }
            }
        }
    }
}
