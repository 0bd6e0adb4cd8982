/*
 * Sets the attached Renderer's sorting layer and order at Start, in edit mode too; without a
 * Renderer nothing changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TrailSortFix : MonoBehaviour {
    public string SortingLayer = "Default";
    public int SortingOrder = 1;

	// Use this for initialization
	void Start ()
    {
        Renderer renderer = GetComponent<Renderer>();

        if (renderer != null)
        {
            renderer.sortingLayerName = SortingLayer;
            renderer.sortingOrder = SortingOrder;
        }
    }
	
	
}
