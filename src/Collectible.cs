/*
 * Manages a pickup that the player takes by touching it. Collecting plays particles, a sound and,
 * on Apple platforms, haptic feedback, marks the pickup collected, raises onCollected and hides
 * it. Show and Hide switch the collider and any ParticleController, then run scale coroutines that
 * grow the object back to the size captured in Awake or shrink it to zero. Reset returns to the
 * visibility chosen for the start. The fades use unscaled time, so they keep running while time is
 * paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Collectible : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particle = null;
    [SerializeField]
    private BoxCollider2D _boxCollider = null;
    [SerializeField]
    private bool _visibleAtStart = true;

    [SerializeField]
    private UnityEngine.Events.UnityEvent _onCollected = new UnityEngine.Events.UnityEvent();

    [FMODUnity.EventRef]
    public string CollectibleSound;
    private float maxScale;

    public bool isCollected { get; private set; }
    public UnityEngine.Events.UnityEvent onCollected { get { return _onCollected; } }

    void Awake()
    {
        isCollected = false;
        // Read in Awake, before Start can begin a shrink, so FadeIn has the full size to grow back
        // to.
        maxScale = transform.localScale.x;
    }

    void Start()
    {
        // Replaces any collider assigned in the inspector with the BoxCollider2D on this object.
        _boxCollider = GetComponent<BoxCollider2D>();

        if (!_visibleAtStart)
        {
            _boxCollider.enabled = false;
            StartCoroutine(FadeAway());
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Matches the object's name, not its tag.
        if (other.name == "Player")
        {
            GetCollected();
        }
    }

    public void GetCollected()
    {
        if (_particle != null) _particle.Play();
        FMODUnity.RuntimeManager.PlayOneShot(CollectibleSound, transform.position);

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }

        // Set before onCollected fires, so listeners already see the pickup as collected.
        isCollected = true;
        onCollected.Invoke();
        Hide();
    }

    public void Reset()
    {
        isCollected = false;

        // A collectible that was hidden at start stays hidden after a reset.
        if (_visibleAtStart)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        _boxCollider.enabled = true;

        var particles = GetComponent<ParticleController>();
        if (particles != null)
        {
            particles.Play();
        }

        // Stopping all coroutines first keeps a running FadeAway from working against the new
        // FadeIn.
        StopAllCoroutines();
        StartCoroutine(FadeIn());
    }

    public void Hide()
    {
        _boxCollider.enabled = false;

        var particles = GetComponent<ParticleController>();
        if (particles != null)
        {
            particles.Stop();
        }

        // Stopping all coroutines first keeps a running FadeIn from working against the new
        // FadeAway.
        StopAllCoroutines();
        StartCoroutine(FadeAway());
    }

    IEnumerator FadeIn()
    {
        float rate = 0.0f;
        float diff = Mathf.Abs(transform.localScale.x - maxScale);

        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in renderers)
        {
            renderer.enabled = true;
        }

        // SmoothDamp (smooth time 0.2 s, maximum speed 5) moves the scale toward its target. The
        // loop ends within 0.1 of the target, and the line after the loop snaps to the exact size.
        while (diff > 0.1f)
        {
            float x = Mathf.SmoothDamp(transform.localScale.x, maxScale, ref rate, 0.2f, 5, Time.unscaledDeltaTime);
            transform.localScale = new Vector3(x, x, x);
            diff = Mathf.Abs(transform.localScale.x - maxScale);
            yield return null;
        }

        transform.localScale = Vector3.one * maxScale;
    }

    IEnumerator FadeAway()
    {
        float rate = 0.0f;
        // Sprites are switched off only after the scale falls below 0.1, so the shrink stays
        // visible.
        float diff = Mathf.Abs(transform.localScale.x);

        while (diff > 0.1f)
        {
            float x = Mathf.SmoothDamp(transform.localScale.x, 0, ref rate, 0.2f, 5, Time.unscaledDeltaTime);
            transform.localScale = new Vector3(x, x, x);
            diff = Mathf.Abs(transform.localScale.x);
            yield return null;
        }

        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in renderers)
        {
            renderer.enabled = false;
        }
    }
}
