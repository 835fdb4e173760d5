using UnityEngine;

/// <summary>
/// Starts and stops a group of particle systems together, e.g. a collectible's glow.
/// </summary>
public class ParticleController : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] _particles = new ParticleSystem[0];

    public void Play()
    {
        foreach (ParticleSystem particle in _particles)
        {
            particle.Play();
        }
    }

    public void Stop()
    {
        foreach (ParticleSystem particle in _particles)
        {
            particle.Stop();
        }
    }
}
