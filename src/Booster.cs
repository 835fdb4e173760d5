/*
 * Launches the player along the booster's facing. The launch angle is the z rotation plus 90
 * degrees, and it is split into horizontal and vertical forces.
 */
using UnityEngine;

public class Booster : MonoBehaviour
{
    private float _targetVelocityBooster;
    [SerializeField]
    private float _forceOfBooster;

    void Start()
    {
        // The angle is read once at Start. A z rotation of 0 gives 90°, so the force is (0,
        // _forceOfBooster), straight up.
        _targetVelocityBooster = transform.rotation.eulerAngles.z + 90;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<CharacterController2D_01>().SetHorizontalForce(Mathf.Cos(_targetVelocityBooster * Mathf.Deg2Rad) * _forceOfBooster);
            other.GetComponent<CharacterController2D_01>().SetVerticalForce(Mathf.Sin(_targetVelocityBooster * Mathf.Deg2Rad) * _forceOfBooster);
        }
    }
}
