/*
 * Rocks the object about its Z axis by running a timer up to speed and back down to zero, easing
 * its rotation between two offset angles.
 */
using UnityEngine;
using UnityEngine.UI;

public class BabyAnim : MonoBehaviour
{
	private float timer;
	private bool back;
	public float offset;
	public float speed = 10f;
	private void Start()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!back) {
			timer += Time.deltaTime;

			if (timer >= speed)
				back = true;
		} else {
			timer -= Time.deltaTime;

			if (timer <= 0)
				back = false;
		}

		// The timer over speed runs from 0 to 1, so the tilt swings between -37 and -50 degrees
		// plus offset; with speed 10 and timer 5 it is -43.5.
		transform.rotation = Quaternion.Lerp (Quaternion.Euler (0, 0, -37 + offset), Quaternion.Euler (0, 0, -50 + offset), timer / speed);
	}
}
