using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverText : MonoBehaviour {

    public List<string> OhNoezes = new List<string>();

    // Use this for initialization
    void Awake () {
        // With an empty list the Text keeps whatever it had in the scene.
        if (OhNoezes.Count > 0) {
            GetComponent<Text>().text =  OhNoezes[UnityEngine.Random.Range(0, OhNoezes.Count)];
        }
	}
	
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
