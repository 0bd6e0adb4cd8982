/*
 * An always-active source that hands a new resource of its configured type to a player whose hands
 * are empty. Start resolves NONE to a random type and sets the dispenser sprite for it.
 */
using UnityEngine;

// To add a new IInteractionObject, simply extend this class and override the Interact(PlayerController sender) and Active() methods.
public class GenericIObjectDispenser : IInteractionObject {
    public RessourceScript Template;
    public Ressource Ressource;
    
    public override bool Active() {
        return true;
    }

    public override void Interact(PlayerController sender) {
        Component res = sender.gameObject.GetComponentInChildren(typeof(RessourceScript));
        if (res == null) {
            // The copy is parented to the player with local placement, then typed, tinted and made
            // weightless. Its radius-0.5 circle colliders become triggers so the carried item does
            // not push against the world. A player already holding one gets nothing.
            res = Instantiate(Template, sender.transform, false);
            res.gameObject.GetComponent<RessourceScript>().Ressource = Ressource;
            res.gameObject.GetComponent<RessourceScript>().CreateColor();

            Rigidbody2D mRigidbody = res.GetComponent<Rigidbody2D>();
            mRigidbody.gravityScale = 0.0f;
            CircleCollider2D[] colliders = res.GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D mC in colliders) {
                if (mC.radius == 0.5f) {
                    mC.isTrigger = true;
                }
            }
        }
    }

    private void Start() {
        ChangeResource(Ressource);
    }

    public Ressource RandomRessource() {
        // Random.Range with int bounds excludes the upper one, so this yields enum value 1, 2 or
        // 3, never 0.
        return (Ressource) UnityEngine.Random.Range(1, 4);
    }

    public void ChangeResource(Ressource r) {
        if (r == Ressource.NONE) {
            r = RandomRessource();
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        Ressource = r;
        switch (r) {
            case Ressource.NONE:
                break;
            case Ressource.BlueBalls:
                sr.sprite = Resources.Load<Sprite>("Sprites/Dispenser3");
                break;
            case Ressource.RedBalls:
                sr.sprite = Resources.Load<Sprite>("Sprites/Dispenser2");
                break;
            case Ressource.YellowBalls:
                sr.sprite = Resources.Load<Sprite>("Sprites/Dispenser1");
                break;
            default:
                break;
        }
    }
}
