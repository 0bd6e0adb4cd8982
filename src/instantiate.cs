using UnityEngine;

public class instantiate : MonoBehaviour {
    


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Trigger hits are received but nothing is done with them.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider2d)
    {
    }
}
