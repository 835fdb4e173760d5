/*
 * When an object named exactly "Player" enters this trigger, saves the player's and main camera's
 * x and y, and the name of the camera's bounds object, in PlayerPrefs under fixed keys.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "Player")
        {
            PlayerPrefs.SetFloat("Player X Position", other.transform.position.x);

            PlayerPrefs.SetFloat("Player Y Position", other.transform.position.y);

            PlayerPrefs.SetFloat("Camera X Position", Camera.main.transform.position.x);

            PlayerPrefs.SetFloat("Camera Y Position", Camera.main.transform.position.y);

            // Only the bounds object's name is stored, not its shape or position.
            PlayerPrefs.SetString("Camera boundary", Camera.main.GetComponent<CameraController>().Bounds.name);

            Debug.Log("positions set" + other.transform.position.x + " y " + other.transform.position.y);
            Debug.Log("Camera positions set" + Camera.main.transform.position.x + " y " + Camera.main.transform.position.y);
        }
    }

}
