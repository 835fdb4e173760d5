using UnityEngine;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class ControllingAspectRatio : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
}
