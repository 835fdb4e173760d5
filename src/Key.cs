/*
 * Drives a key that hops between stands each time the player collects it. A pickup advances
 * _currentStand, reparents the key under the next stand's parent and starts a flight. LateUpdate
 * then eases the key there over _travelDuration. Arriving at the last stand unlocks the door and
 * hides the key. Any earlier stand makes the key collectible again and restores its light. The
 * light fades run in their own coroutine, tracked by _lightCoroutine, while the key's scale fades
 * use unscaled time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Key : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D _boxCollider = null;
    [SerializeField]
    private TrailRenderer _trail = null;
    [SerializeField]
    private ParticleSystem _particle = null;
    [SerializeField]
    private SpriteRenderer _light = null;

    [FMODUnity.EventRef]
    public string CollectibleSound;

    [SerializeField]
    private Transform[] _stands;

    [SerializeField]
    private LevelEnd _door;

    [SerializeField]
    float _travelDuration;

    [SerializeField]
    AnimationCurve _easeCurve;

    /// <summary>
    /// Full sizes of the key and of its light. Fades grow back to these. The light value is
    /// re-recorded by LightFadeOut.
    /// </summary>
    float _initialScale = 1;
    float _initialLightScale = 1;

    /// <summary>
    /// Flight state: seconds since departure, departure pose in the new parent's space, index of
    /// the target stand, and whether LateUpdate is moving the key.
    /// </summary>
    float _timeSinceStart;
    Vector3 _startPosition;
    Quaternion _startRotation;
    int _currentStand;
    bool _moving;

    /// <summary>
    /// Handle to the running light fade, so that fade alone can be stopped without ending the scale
    /// fades.
    /// </summary>
    Coroutine _lightCoroutine;

    void Start()
    {
        _initialScale = transform.localScale.x;
        _initialLightScale = _light.transform.localScale.x;
        _lightCoroutine = null;
    }

    void LateUpdate()
    {
        if (_moving)
        {
            _timeSinceStart += Time.deltaTime;
            // The ease curve is sampled at elapsed time divided by duration. With _travelDuration
            // 2 and 0.5 s elapsed, it is read at 0.25. Position and rotation share the same eased
            // value.
            transform.localPosition = Vector3.Lerp(_startPosition, _stands[_currentStand].localPosition, _easeCurve.Evaluate(_timeSinceStart / _travelDuration));
            transform.localRotation = Quaternion.Lerp(_startRotation, _stands[_currentStand].localRotation, _easeCurve.Evaluate(_timeSinceStart / _travelDuration));

            if (_timeSinceStart >= _travelDuration)
            {
                // The last stand unlocks the door and hides the key. Earlier stands re-enable the
                // collider and fade the light back in.
                if(_currentStand == _stands.Length - 1)
                {
                    _door.Unlock();
                    Hide();
                }
                else
                {
                    if (_lightCoroutine != null) StopCoroutine(_lightCoroutine);
                    _lightCoroutine = StartCoroutine(LightFadeIn());
                    _boxCollider.enabled = true;
                }

                _moving = false;

                _trail.enabled = false;

                // Snaps to the stand's exact pose so the last frame of the flight leaves no gap.
                transform.localPosition = _stands[_currentStand].localPosition;
                transform.localRotation = _stands[_currentStand].localRotation;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "Player")
        {
            GetCollected();
        }
    }

    public void GetCollected()
    {
        _particle.Play();
        if (_lightCoroutine != null) StopCoroutine(_lightCoroutine);
        _lightCoroutine = StartCoroutine(LightFadeOut());
        FMODUnity.RuntimeManager.PlayOneShot(CollectibleSound, transform.position);

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }

        // Reset places the key on stand 0, so the first pickup targets stand 1. Once the index
        // passes the last stand, only the effects above run and no flight starts.
        _currentStand++;
        if (_currentStand < _stands.Length)
        {
            // SetParent keeps the world pose. The pose read next is therefore in the stand's
            // parent space, the same space as the stand pose LateUpdate lerps to.
            transform.SetParent(_stands[_currentStand].parent);

            _startPosition = transform.localPosition;
            _startRotation = transform.localRotation;

            // Prevents collection mid-flight; LateUpdate re-enables the collider on arrival at any stand but the last.
            _boxCollider.enabled = false;

            // Clearing drops old trail points, so the trail starts at the departure point.
            _trail.Clear();
            _trail.enabled = true;

            _moving = true;
            _timeSinceStart = 0;
        }
    }

    public void Reset()
    {
        _boxCollider.enabled = true;
        _trail.enabled = false;

        _timeSinceStart = 0;
        _currentStand = 0;

        _moving = false;
        // Reparents before placing, because the position and rotation are local to stand 0's
        // parent.
        transform.SetParent(_stands[0].parent);
        transform.localPosition = _stands[0].localPosition;
        transform.localRotation = _stands[0].localRotation;

        Show();
    }

    public void Show()
    {
        _boxCollider.enabled = true;

        // StopAllCoroutines also ends any light fade, so the handle is simply replaced by the new
        // one.
        StopAllCoroutines();
        StartCoroutine(FadeIn());

        _lightCoroutine = StartCoroutine(LightFadeIn());
    }

    public void Hide()
    {
        _boxCollider.enabled = false;
        _trail.enabled = false;

        StopAllCoroutines();
        StartCoroutine(FadeAway());

        _lightCoroutine = StartCoroutine(LightFadeOut());
    }

    IEnumerator FadeIn()
    {
        float rate = 0.0f;
        float diff = Mathf.Abs(transform.localScale.x - _initialScale);

        // The sprite is enabled before growing so the growth is visible.
        GetComponent<SpriteRenderer>().enabled = true;

        while (diff > 0.1f)
        {
            float x = Mathf.SmoothDamp(transform.localScale.x, _initialScale, ref rate, 0.2f, 5, Time.unscaledDeltaTime);
            transform.localScale = new Vector3(x, x, x);
            diff = Mathf.Abs(transform.localScale.x - _initialScale);
            yield return null;
        }

        transform.localScale = Vector3.one * _initialScale;
    }

    IEnumerator FadeAway()
    {
        float rate = 0.0f;
        float diff = Mathf.Abs(transform.localScale.x);

        while (diff > 0.1f)
        {
            float x = Mathf.SmoothDamp(transform.localScale.x, 0, ref rate, 0.2f, 5, Time.unscaledDeltaTime);
            transform.localScale = new Vector3(x, x, x);
            diff = Mathf.Abs(transform.localScale.x);
            yield return null;
        }

        GetComponent<SpriteRenderer>().enabled = false;
    }

    IEnumerator LightFadeIn()
    {
        float rate = 0.0f;
        float diff = Mathf.Abs(_light.transform.localScale.x - _initialLightScale);

        _light.enabled = true;

        while (diff > 0.1f)
        {
            // Unlike the key's own fades, the light fades use SmoothDamp's default frame delta
            // time, with smooth time 0.1 s and maximum speed 100.
            float x = Mathf.SmoothDamp(_light.transform.localScale.x, _initialLightScale, ref rate, 0.1f, 100);
            _light.transform.localScale = new Vector3(x, x, x);
            diff = Mathf.Abs(_light.transform.localScale.x - _initialLightScale);
            yield return null;
        }

        // The light animator is switched on only after the size settles on the recorded value.
        _light.GetComponent<Animator>().enabled = true;
        _light.transform.localScale = Vector3.one * _initialLightScale;
    }

    IEnumerator LightFadeOut()
    {
        // Records the current animated size so LightFadeIn returns to it; while the animator is
        // off, a fade holds the scale and the size recorded before stays.
        if (_light.GetComponent<Animator>().enabled)
            _initialLightScale = _light.transform.localScale.x;
        _light.GetComponent<Animator>().enabled = false;

        float rate = 0.0f;
        float diff = Mathf.Abs(_light.transform.localScale.x);

        while (diff > 0.1f)
        {
            float x = Mathf.SmoothDamp(_light.transform.localScale.x, 0, ref rate, 0.1f, 100);
            _light.transform.localScale = new Vector3(x, x, x);
            diff = Mathf.Abs(_light.transform.localScale.x);
            yield return null;
        }

        // The renderer is switched off once the light has shrunk below 0.1.
        _light.enabled = false;
    }
}
