/*
 * Animates a light through four looks driven by StatusManager.Instance.CheckMachines(): Normal
 * while it returns true, then SinglePulse, FadeToDeath and finally Dead while it returns false.
 * Each look has two colors, a max and a min intensity, and a cycle length. Update lerps intensity
 * from max to min and color from the first to the second over that cycle, then restarts at max.
 */
using UnityEngine;

public class PulsingSpotlight : MonoBehaviour {
    public enum State {
        Normal,
        SinglePulse,
        FadeToDeath,
        Dead
    };

    public Color cColorNormal1;
    public Color cColorNormal2;
    public float cMaxIntensityNormal;
    public float cMinIntensityNormal;
    public float cRegenerationNormal;

    public Color cColorLastPulse1;
    public Color cColorLastPulse2;
    public float cMaxIntensityLastPulse;
    public float cMinIntensityLastPulse;
    public float cRegenerationLastPulse;

    public Color cColorDeath1;
    public Color cColorDeath2;
    public float cMaxIntensityDeath;
    public float cMinIntensityDeath;
    public float cRegenerationDeath;

    public float cTimePassed;
    public float cRegenerationTime;

    public State Status;

    private Light _light;

    // Use this for initialization
    void Start () {
        _light = GetComponent<Light>();
        // Both normal colors come from the light's own color, and the last-pulse and death first
        // colors are chained to cColorLastPulse1, overwriting values set in the inspector.
        cColorNormal1 = cColorNormal2 = _light.color;
        cColorLastPulse2 = cColorLastPulse1;
        cColorDeath1 = cColorLastPulse2;

        cRegenerationNormal = StatusManager.Instance.RecalculatePulseFrequencyInSeconds();
    }

    public void Revive() {
        cTimePassed = 0;
        Status = State.Normal;
    }

    void Update () {
        // Dead freezes the light until Revive resets the timer and the state.
        if (Status == State.Dead) {
            return;
        }

        cTimePassed += Time.deltaTime;

        float cMax;
        float cMin;
        float cReg;
        Color cColor1;
        Color cColor2;

        switch (Status) {
            case State.Normal:
                cMax = cMaxIntensityNormal;
                cMin = cMinIntensityNormal;
                cReg = cRegenerationNormal;
                cColor1 = cColorNormal1;
                cColor2 = cColorNormal2;
                break;
            case State.SinglePulse:
                cMax = cMaxIntensityLastPulse;
                cMin = cMinIntensityLastPulse;
                cReg = cRegenerationLastPulse;
                cColor1 = cColorLastPulse1;
                cColor2 = cColorLastPulse2;
                break;
            case State.FadeToDeath:
                cMax = cMaxIntensityDeath;
                cMin = cMinIntensityDeath;
                cReg = cRegenerationDeath;
                cColor1 = cColorDeath1;
                cColor2 = cColorDeath2;
                break;
            default:
                cMax = cMaxIntensityNormal;
                cMin = cMinIntensityNormal;
                cReg = cRegenerationNormal;
                cColor1 = cColorNormal1;
                cColor2 = cColorNormal2;
                break;
        }

        // Example: cReg 2 and cTimePassed 1 give an intensity halfway between cMax and cMin.
        _light.intensity = Mathf.Lerp(cMax, cMin, cTimePassed/cReg);
        _light.color = Color.Lerp(cColor1, cColor2, cTimePassed/cReg);

        // Normal changes to SinglePulse at once, but the later steps wait for the current cycle to
        // finish. A true result from any live state returns to Normal. The new state's values are
        // used from the next frame.
        if (!StatusManager.Instance.CheckMachines()) {
            if (Status == State.Normal) {
                Status = State.SinglePulse;
            } else if (Status == State.SinglePulse && cTimePassed > cReg) {
                Status = State.FadeToDeath;
            } else if (Status == State.FadeToDeath && cTimePassed > cReg) {
                Status = State.Dead;
                return;
            }
        } else {
            Status = State.Normal;
        }

        // A finished cycle restarts at full intensity.
        if (cTimePassed < cReg) {
            return;
        }
        cTimePassed = 0;
        _light.intensity = cMax;
    }
}
