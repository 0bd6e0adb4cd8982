/*
 * Unlocks tutorial stages by polling every frame: an active first consumer reveals its matching
 * ladder, both second consumers reveal the complex object and register it as a machine, and once
 * all registered machines are active the sound, game controller and prompt appear and the
 * spotlight revives.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour
{
    public LadderController FirstConsumerLadderRED;
    public LadderController FirstConsumerLadderBLUE;
    public PulsingSpotlight Spotlight;
    public StatusManager StatusManager;
    public GenericIObjectConsumer RedConsumer1;
    public GenericIObjectConsumer BlueConsumer1;
    public GenericIObjectConsumer RedConsumer2;
    public GenericIObjectConsumer BlueConsumer2;
    public GenericComplexIObject ComplexObject;
    public GameController GameController;
    public AudioSource AS;
    public Text KeepItAlive;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!FirstConsumerLadderBLUE.gameObject.activeSelf && BlueConsumer1.Active())
        {
            FirstConsumerLadderBLUE.gameObject.SetActive(true);
        }

        if (!FirstConsumerLadderRED.gameObject.activeSelf && RedConsumer1.Active())
        {
            FirstConsumerLadderRED.gameObject.SetActive(true);
        }

        // The activeSelf check lets this run once, so AddMachine does not register the same object
        // twice.
        if(!ComplexObject.gameObject.activeSelf && RedConsumer2.Active() && BlueConsumer2.Active())
        {
            ComplexObject.gameObject.SetActive(true);
            StatusManager.AddMachine(ComplexObject);
        }

        // Reads the static Instance rather than the StatusManager field; the AudioSource object's
        // active state marks this stage as done.
        if(StatusManager.Instance.CheckMachines()&& !AS.gameObject.activeSelf)
        {
            AS.gameObject.SetActive(true);
            GameController.gameObject.SetActive(true);
            KeepItAlive.gameObject.SetActive(true);
            Spotlight.Revive();
        }
    }

    
}
