/*
 * Runs a heartbeat loop as one shared instance: Update advances its timers, and at each pulse
 * interval fires Pulse if every registered machine reports Active, or AntiPulse otherwise. Each
 * Pulse counts a beat, stops the alarm sound and restarts the silence timer, so the alarm plays
 * only after timeThreSholdAfterPulse seconds without a beat. Every UpdateFrequencyInSeconds the
 * beat count is turned into beats per minute, checked against the required range, and cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatusManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; a later instance replaces the earlier one, so Instance returns the most
    /// recently awakened manager.
    /// </summary>
    private static StatusManager _this;
    public int ReqPulse = 70;
    public int PulseTolerance = 10;
    public int ReqPressure = 120;
    public List<IInteractionObject> interObjects;
    public int UpdateFrequencyInSeconds = 2;
    private float PulseFrequencyInSeconds = 0.5f;
    public int PulseFrequencyPerSecond = 120;
    private int age;
    private float angina;
    public int SecondsPerYear = 15;
    public int startAge = 20;
    private float timePassedChecking;
    private float timePassedPulsing;
    private float timePassedAge;
    private float timePassedForThreshold;

    public float timeThreSholdAfterPulse = 3;
    public int beats;

    public AudioSource AS;

    public static StatusManager Instance
    {
        get { return _this; }
    }

    public void AddMachine (IInteractionObject iObj)
    {
        interObjects.Add(iObj);
    }

    void Awake ()
    {
        if (_this == null)
            _this = this;
        else if (_this != this)
        {
            Destroy(_this);
            _this = this;
        }

        // Subscribing here gives Pulse and AntiPulse a handler before PulseUpdate first invokes
        // them.
        Pulse += new PulseHandler(StatusManager_Pulse);

        AntiPulse +=new AntiPulseHandler(StatusManager_AntiPulse);
        // The list is rebuilt here, so machines assigned in the Inspector are replaced by those
        // found by tag.
        interObjects = new List<IInteractionObject>();
        RecalculatePulseFrequencyInSeconds();
        GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag("InteractionObject");
        foreach (var obj in objectsWithTag)
            interObjects.Add(obj.GetComponent<IInteractionObject>());
        age = startAge;
    }



    void StatusManager_AntiPulse()
    {
    }


    public float RecalculatePulseFrequencyInSeconds()
    {
        // Converts beats per minute to seconds between pulses: 120 gives 60 / 120 = 0.5 seconds; 0
        // gives infinity, so no pulse ever fires.
        PulseFrequencyInSeconds = 60f / PulseFrequencyPerSecond;
        return PulseFrequencyInSeconds;
    }

    void StatusManager_Pulse()
    {
        beats++;
        StopLongBeep();
        timePassedForThreshold = 0;
    }

    // Update is called once per frame
    void Update()
    {
        timePassedChecking += Time.deltaTime;
        timePassedPulsing += Time.deltaTime;
        timePassedAge += Time.deltaTime;
        timePassedForThreshold += Time.deltaTime;

        if (timePassedChecking > UpdateFrequencyInSeconds)
        {
            CheckRequirement();
            timePassedChecking = 0;
            // Beats are counted per check window, so clearing them starts the next window's count.
            beats = 0;
        }

        if(timePassedPulsing> PulseFrequencyInSeconds)
        {
            PulseUpdate();
            timePassedPulsing = 0;
        }
        if(timePassedAge >SecondsPerYear)
        {
            AgeUpdate();
            timePassedAge = 0;
        }
        if (timePassedForThreshold > timeThreSholdAfterPulse)
        {
            // Called every frame while silent; StartLongBeep restarts the sound only if it is not
            // already playing.
            StartLongBeep();
        }
    }

    void StartLongBeep()
    {
        if(!AS.isPlaying)
        {
            if (!AS.enabled)
                AS.enabled = true;
            AS.Play();
        }
    }

    void StopLongBeep()
    {
        AS.Stop();
    }

    bool CheckRequirement()
    {

        // Beats per minute from the beats in the window; e.g. 4 beats in 2 seconds gives 120.
        int currentBeat = (int)((60d/UpdateFrequencyInSeconds)*beats);
        // Inclusive range: with ReqPulse 70 and PulseTolerance 10, 60 through 80 passes.
        if (currentBeat >= ReqPulse - PulseTolerance && currentBeat <= ReqPulse+PulseTolerance)
            return true;

        return false;
    }

    public bool CheckMachines()
    {
        // An empty list passes, and the first inactive machine ends the check.
        foreach (IInteractionObject machine in interObjects)
        {
            if (!machine.Active())
                return false;
        }

        return true;
    }

    void PulseUpdate()
    {
        
        if (CheckMachines())
            Pulse();
        else
            AntiPulse();
    }

    void AgeUpdate()
    {
        CalculateAnginaPectoris();
    }


    void CalculateAnginaPectoris()
    {
        
    }

    public delegate void PulseHandler();
    public delegate void AntiPulseHandler();
    public event PulseHandler Pulse;
    public event AntiPulseHandler AntiPulse;
}
