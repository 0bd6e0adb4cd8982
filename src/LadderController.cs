/*
 * Lets players climb: entering the trigger switches the player to ladder mode and lets them pass
 * through TopCollider2D, and leaving restores both. Start applies the configured sorting layer and
 * order to the MeshRenderer.
 */
using UnityEngine;

public class LadderController : MonoBehaviour {
    public Collider2D TopCollider2D;
    public int SortingInLayer = 0;
    public string SortingLayer = "Default";
	// Use this for initialization
	void Start () {
        MeshRenderer r = GetComponent<MeshRenderer>();
        r.sortingLayerName = SortingLayer;
        r.sortingOrder = SortingInLayer;
    }
	
	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.gameObject.CompareTag("player")) {
            collider.gameObject.GetComponent<PlayerController>().SetLadder(true);
            Physics2D.IgnoreCollision(collider, TopCollider2D);
            Rigidbody2D rb = collider.GetComponent<Rigidbody2D>();
            // Zeroing vertical velocity stops a fall the moment the player grabs the ladder.
            rb.velocity = new Vector2(rb.velocity.x, 0);
        }
    }

    private void OnTriggerExit2D(Collider2D collider) {
        if (collider.gameObject.CompareTag("player")) {
            collider.gameObject.GetComponent<PlayerController>().SetLadder(false);
            Physics2D.IgnoreCollision(collider, TopCollider2D, false);
        }
    }
}
