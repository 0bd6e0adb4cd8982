/*
 * Drives one player from input axes and buttons named with playerId as a suffix: walking, ladder
 * climbing, jumping, using the interactable it stands in, and carrying or dropping a resource. The
 * held resource is found each Update as a RessourceScript child, and FixedUpdate keeps it above
 * the player. Ladder mode comes from LadderController through SetLadder, and onGround comes from
 * collisions with objects tagged ground.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Empty means the first player, and GenericComplexIObject also tells the two players apart by
    /// this value.
    /// </summary>
    public string playerId = string.Empty;
    public float speed = .1f;
    public int jumpstrength = 20;
    private bool onLadder;
    private bool ladderSafe;
    private float defaultGravityScale;
    private Rigidbody2D rb;
    private Collider2D col;
    private Animator animator;

    public bool onGround;
    private bool bypassFloor;
    private RessourceScript rs;
    private IInteractionObject interactable;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	    var h = Input.GetAxis("Horizontal" + playerId);
	    var v = Input.GetAxis("Vertical" + playerId);
        rs = GetComponentInChildren<RessourceScript>();

        if (h > 0) {
            // The sign of the x scale mirrors the sprite to face the walk direction, and zero
            // input keeps the last facing.
            transform.localScale = new Vector3(1, 1, 1);
        } else if (h < 0) {
            transform.localScale = new Vector3(-1, 1, 1);
        }

        // Vertical input moves the player only on a ladder, where SetLadder has switched gravity
        // off.
        transform.Translate(h * Time.deltaTime * speed, onLadder ? v * speed * Time.deltaTime : 0, 0);

        if (onGround && Input.GetButtonDown("Jump" + playerId)) {
            rb.AddForce(new Vector2(0, jumpstrength));
            animator.SetTrigger("jump");
            onGround = false;
            // Jumping off a ladder gives gravity back, though onLadder stays set until the trigger
            // is left.
            if (onLadder) {
                rb.gravityScale = defaultGravityScale;
            }
        }
        if (interactable != null && Input.GetButtonDown("action" + playerId)) {
            interactable.Interact(this);
        }
        animator.SetBool("climbing", System.Math.Abs(v) > 0);
        animator.SetBool("walking", System.Math.Abs(h) > 0);

        if (rs != null && Input.GetButtonDown("drop" + playerId)) {
            print("drop");
            // Dropping reverses the pickup: gravity goes back to 1, the radius-0.5 colliders
            // become solid again, and the parent is cleared, so FixedUpdate stops carrying it.
            Rigidbody2D mRigidbody = rs.GetComponent<Rigidbody2D>();
            mRigidbody.gravityScale = 1.0f;
            CircleCollider2D[] colliders = rs.GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D mC in colliders) {
                if (mC.radius == 0.5f) {
                    mC.isTrigger = false;
                }
            }
            rs.transform.SetParent(null);
        }

        // GetKeyDown is true only in the frame a key goes down, so all three keys must be pressed
        // in the same frame.
        if (Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.UpArrow) && Input.GetKeyDown(KeyCode.Keypad0)) {
            SceneManager.LoadScene("heart");
        }
        if (Input.GetButtonDown("Cancel")) {
            SceneManager.LoadScene("menu");
        }
    }

    public void FixedUpdate() {
        if (rs != null) {
            rs.gameObject.transform.position = transform.position + new Vector3(0, 1.5f, 1);
        }
    }

    public void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.CompareTag("ground")) {
            onGround = true;
        }
    }

    /// <summary>
    /// Only the last entered trigger is kept, and leaving any tagged trigger clears it, even while
    /// the player is still inside another.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.CompareTag("InteractionObject") || other.gameObject.CompareTag("Ressource")) {
            interactable = other.GetComponent<IInteractionObject>();
        }
    }
    public void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.CompareTag("InteractionObject") || other.gameObject.CompareTag("Ressource")) {
            interactable = null;
        }
    }

    public void SetLadder(bool enter) {
        onLadder = enter;
        // ladderSafe keeps a repeat enter, such as a second overlapping ladder, from saving the
        // zeroed gravity as the default. Any false call restores the saved gravity.
        if (enter && !ladderSafe) {
            print("ladder enter");
            ladderSafe = true;
            GetComponent<Animator>().SetBool("onladder", true);
            defaultGravityScale = rb.gravityScale;
            rb.gravityScale = 0;
        } else if (!enter) {
            print("ladder exit");
            GetComponent<Animator>().SetBool("onladder", false);
            rb.gravityScale = defaultGravityScale;
            ladderSafe = false;
        }
    }
}
