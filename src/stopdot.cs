/*
 * Destroys any object that enters its 2D trigger, 3.2 seconds later.
 */
using UnityEngine;

public class stopdot : MonoBehaviour {



    // Use this for initialization
    void Start () {
	    
	}
	

    public  void OnTriggerEnter2D(Collider2D collision)
    {
        Destroy(collision.gameObject, 3.2f);
    } 
}
