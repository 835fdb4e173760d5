// The host's stand-ins for what animation clips do in the scenes: events at a clip's start and end, a
// platform's back-and-forth motion, and the animated platform's pose. Nothing else in the game moves these.
using UnityEngine;
using UnityEngine.Events;

// Calls onStart when the clip starts playing and onEnd once its length has passed on the Animator
// (while the Animator is enabled), as the clip's animation events would.
public class ClipEvents : MonoBehaviour
{
    public Animator animator;
    public UnityEvent onStart = new UnityEvent(), onEnd = new UnityEvent();
    float _time;
    bool _started, _ended;

    void Update()
    {
        if (_ended || !animator.enabled) return;
        if (!_started) onStart.Invoke();
        _started = true;
        _time += Time.deltaTime * animator.speed;
        if (_time < animator.GetCurrentAnimatorClipInfo(0)[0].clip.length) return;
        _ended = true;
        onEnd.Invoke();
    }
}

// Moves the platform by offset and back, once each period, as its animation clip would.
public class PlatformClip : MonoBehaviour
{
    public Vector3 offset;
    public float period = 4;
    Vector3 _start;
    float _time;

    void Start() => _start = transform.localPosition;

    void Update()
    {
        _time += Time.deltaTime;
        transform.localPosition = _start + offset * (0.5f - 0.5f * Mathf.Cos(_time * 2 * Mathf.PI / period));
    }
}

// The animated platform's clip, a behaviour of its state: while the Animator plays the state (entered once its
// parameter, the only one, is set) it writes the clip's position each frame, from `from` out by `move` and back over
// the clip's length. The clip was made elsewhere: PositionCorrection's offset brings these positions back in place.
// The frame after its last pose the state is left, so the Animator's OnStateExit reaches the state's other behaviours.
public class PaddlingClip : StateMachineBehaviour
{
    public string parameter;
    public Vector3 from, move;
    float _time;
    bool _left;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_left || !System.Array.Exists(animator.parameters, p => p.name == parameter)) return;
        float length = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        if (_left = _time >= length)
        {
            animator.Play("Idle");
            return;
        }
        _time = Mathf.Min(_time + Time.deltaTime * animator.speed, length);
        animator.transform.localPosition = from + move * Mathf.Sin(Mathf.PI * _time / length);
    }
}
