/*
 * Draws a heartbeat trace. Each dot moves along its own local x axis, and each Pulse tilts it into
 * a spike that climbs to 0.4, drops to -0.15 and returns to a flat baseline at 0. An
 * original_speed of 0 freezes the dot and ignores pulses.
 */
using UnityEngine;

public class MonitorDot : MonoBehaviour {
    public float original_speed = 0.6f;
    private float speed;
    public float targetPeak;

    public enum ECDTarget {
        UP,
        DOWN,
        BASE
    };
    public ECDTarget direction = ECDTarget.BASE;

    public bool Handled;

	// Use this for initializtion
	void Start () {
        StatusManager.Instance.Pulse += Pulse;
        speed = original_speed;
	}

    private void Pulse() {
        if (original_speed == 0) {
            return;
        }
        targetPeak = 0.4f;
        // InverseLerp(0, 0.4, 0.75) clamps to 1, so the spike runs at original_speed plus 1.
        speed = original_speed + Mathf.InverseLerp(0, targetPeak, 0.75f);
        transform.localRotation = Quaternion.Euler(0, 0, 75);
        direction = ECDTarget.UP;
    }
	
	// Update is called once per frame
	void Update () {
        if (original_speed == 0) {
            return;
        }
        transform.Translate(new Vector2(speed * Time.deltaTime, 0));

        if (direction == ECDTarget.UP && transform.localPosition.y >= targetPeak && original_speed != 0) {
            transform.localRotation = Quaternion.Euler(0, 0, -75);
            direction = ECDTarget.DOWN;
            // targetPeak is still 0.4 here, so the downstroke also gets the extra 1.
            speed = original_speed + Mathf.InverseLerp(0, targetPeak, 0.75f);
            targetPeak = -0.15f;
        } else if (direction == ECDTarget.DOWN && transform.localPosition.y <= targetPeak && original_speed != 0) {
            transform.localRotation = Quaternion.Euler(0, 0, 70);
            // With targetPeak at -0.15, InverseLerp of 0.7 clamps to 0, so the return runs at
            // original_speed.
            speed = original_speed + Mathf.InverseLerp(0, targetPeak, 0.7f);
            direction = ECDTarget.BASE;
            targetPeak = 0;
        } else if (direction == ECDTarget.BASE && transform.localPosition.y >= targetPeak) {
            transform.localPosition = new Vector2(transform.localPosition.x, targetPeak);
            transform.localRotation = Quaternion.Euler(0, 0, 0);
            speed = original_speed;
        }
	}

    private void OnDestroy() {
        StatusManager.Instance.Pulse -= Pulse;
    }

}
