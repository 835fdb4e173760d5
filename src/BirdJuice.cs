/*
 * Plays a bird animation when the player enters the trigger, then ignores further entries until a
 * coroutine has counted refreshTime seconds of frame time.
 */
using System.Collections;
using UnityEngine;

public class BirdJuice : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Animator bird = null;
    
    [Header("Settings")]
    private bool birdsReady = true;
    [SerializeField]
    private float refreshTime = 5;
    
    
    private void Start()
    {
        // Gives the animator's Delay parameter a random value from 0 to 1 at start.
        bird.SetFloat("Delay", Random.Range(0, 1f));
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (birdsReady && other.CompareTag("Player"))
        {
            bird.SetTrigger("Fly");
            // Cleared before the cooldown starts, so entries during the cooldown do nothing.
            birdsReady = false;
            StartCoroutine(GetReadyIn(refreshTime));
        }
    }

    IEnumerator GetReadyIn(float t)
    {
        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }
        birdsReady = true;
    }
}
