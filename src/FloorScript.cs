using UnityEngine;

public class FloorScript : MonoBehaviour {
    SpriteRenderer sRenderer;
    Color cNormal;

    public Color PulseColor;
    private float timePassed;

    public float regeneratingTime = 1.0f;
    // Use this for initialization
    void Start () {
        StatusManager.Instance.Pulse += Pulse;
        sRenderer = GetComponent<SpriteRenderer>();
        cNormal = sRenderer.color;
    }
	
	// Update is called once per frame
	void Update () {
        timePassed += Time.deltaTime;
        // Wraps to zero once a full regeneration period has passed, so the floor fades from
        // PulseColor back to its normal color over each period and then restarts.
        if (timePassed > regeneratingTime) {
            timePassed = 0.0f;
        }
        float xR = Mathf.Lerp(PulseColor.r, cNormal.r, timePassed / regeneratingTime);
        float xG = Mathf.Lerp(PulseColor.g, cNormal.g, timePassed / regeneratingTime);
        float xB = Mathf.Lerp(PulseColor.b, cNormal.b, timePassed / regeneratingTime);

        sRenderer.color = new Color(xR, xG, xB);
    }

    void Pulse() {
        // A pulse shows PulseColor and restarts the fade back to the normal color.
        timePassed = 0.0f;
        sRenderer.color = PulseColor;
    }
}
