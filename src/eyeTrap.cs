/*
 * A component whose 2D trigger-enter callback runs no statements.
 */
using UnityEngine;

public class eyeTrap : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
    }
}
