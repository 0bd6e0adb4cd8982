/*
 * Plays a sound on each Pulse and, while a MonitorDot touches its trigger, spawns one copy of that
 * dot inside this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Monitor : MonoBehaviour {

    public MonitorDot MonitorDot;

    public AudioSource aS;

    // Use this for initialization
    void Start() {
        StatusManager.Instance.Pulse += Pulse;
    }

    private void Pulse() {
        aS.Play();
    }

    public void OnTriggerStay2D(Collider2D collision) {
        MonitorDot mDot = collision.GetComponent<MonitorDot>();
        // A collider without a MonitorDot is no dot and is left alone.
        try {
            // Handled marks a dot as copied, so the stay callback, which repeats every physics
            // step, spawns one copy per dot.
            if (mDot == null || mDot.Handled) {
                return;
            } else {
                mDot.Handled = true;
            }
        } catch (System.Exception e) {
            System.Console.WriteLine(e);
        }

        GameObject go = Instantiate(MonitorDot, transform, false).gameObject;
        go.layer = 9;
        Transform t = go.transform;
        // The copy starts at local x -0.5 with the source dot's height, tilt and direction, so it
        // continues the same trace.
        t.localPosition = new Vector2(-0.5f, collision.transform.localPosition.y);
        t.localRotation = collision.transform.localRotation;

        MonitorDot mD = go.GetComponent<MonitorDot>();
        mD.direction = mDot.direction;
    }
}
