using UnityEngine;

// To add a new IInteractionObject, simply extend this class and override the Interact(PlayerController sender) and Active() methods.
public class GenericIObject : IInteractionObject {
    // Stuff interactables have in common
    public float timeLeft;
    public float maxTime = 5.0f;
    public GameObject Rotator;
    public Sprite[] PossibleSprites;

    public void Awake() {
        SpriteRenderer mRenderer = GetComponent<SpriteRenderer>();
        // PossibleSprites must hold at least one entry, or indexing throws.
        mRenderer.sprite = PossibleSprites[UnityEngine.Random.Range(0, PossibleSprites.Length)];
    }

    public override bool Active() {
        if (timeLeft > 0) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Any interaction refills the full timer, with no resource needed. Start calls this with null.
    /// </summary>
    public override void Interact(PlayerController sender) {
        timeLeft = maxTime;
    }

    private void Start() {
        Interact(null);
    }
    void Update() {
        timeLeft -= Time.deltaTime;
        // Needle turns from -125° when full to +125° when empty. With timeLeft 2.5 of 5, it points
        // at 0°.
        Rotator.transform.localRotation = Quaternion.Euler(0, 0, -125 + (1 - timeLeft/ maxTime) * 250);
        if (timeLeft < 0) {
            timeLeft = 0;
        }
    }
}
