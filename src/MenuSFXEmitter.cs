/*
 * Plays ButtonSound once when a Button-tagged object becomes selected, then clears the selection
 * so later frames do not replay it.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuSFXEmitter : MonoBehaviour
{
	[EventRef]
	public string ButtonSound;

	// Update is called once per frame
	void Update()
	{
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.tag == "Button")
		{
            RuntimeManager.PlayOneShot(ButtonSound, transform.position);
            EventSystem.current.SetSelectedGameObject(null);
		}
	}
}
