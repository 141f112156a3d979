/*
 * Holds inspector references to a map camera and a centre transform; Start does nothing.
 */
using UnityEngine;

public class MapPanelBehaviour : MonoBehaviour {

    public Camera MapCamera;
    public Transform CenterGUI;

	void Start () 
    {
    }
}
