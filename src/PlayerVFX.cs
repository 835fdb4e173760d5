/*
 * Moves the player as a particle trip. GoTo hides the sprite, turns off movement, input and
 * collider, and starts particles timed to the whole trip. After pauseTime of real time, Update
 * eases the position toward the target along easeCurve. When travel time is up, the particles are
 * steered onto the target, and after another pauseTime StopMoving restores everything and invokes
 * onReachedDestination. While started is true, the T key or a new touch skips straight to that end
 * state. The B key sends the player back to its position at Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PlayerVFX : MonoBehaviour
{
    /// <summary>
    /// moving gates the easing in Update; started runs from GoTo until the trip ends or is skipped,
    /// and gates the skip input.
    /// </summary>
    private bool moving, started;
    private Vector3 playerStartingPosition;
    private Vector3 targetPos;
    private Vector3 startPos;
    private float timeSinceStart = 0;

    [SerializeField] float pauseTime, speed;
    [SerializeField] AnimationCurve easeCurve;
    [SerializeField] UnityEvent _onReachedDestination = new UnityEvent();
    public UnityEvent onReachedDestination => _onReachedDestination;

    [Header("References")]
    [Space(20)]
    [SerializeField] ParticleSystem particles;
    [SerializeField] SpriteRenderer sprite;
    [SerializeField] CharacterController2D_01 controller;
    [SerializeField] InputHandler inputHandler;
    [SerializeField] InputManager inputManager;
    [SerializeField] PlayerMovementController_01 movementController;
    [SerializeField] PlayerTrail trail;

    /// <summary>
    /// Set by GoTo: the eased travel time plus one pauseTime before and one after.
    /// </summary>
    public float travelDuration { get; private set; }
    ParticleSystem reapearingParticle;
    ParticleSystem reapearingParticle2;

    /// <summary>
    /// Takes the second and third ParticleSystem found under particles, counting particles itself,
    /// as the reappear effects; until this runs those fields are null and every reappear Play is
    /// skipped.
    /// </summary>
    public void SetParticles()
    {
        reapearingParticle = particles.GetComponentsInChildren<ParticleSystem>()[1];
        reapearingParticle2 = particles.GetComponentsInChildren<ParticleSystem>()[2];
    }

    void Start()
    {
        playerStartingPosition = transform.position;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.B))
            GoBackToStart();

        if (started)
        {
            // Skipping runs the same restore steps as StopMoving, and StopAllCoroutines keeps a
            // pending StartMoving or StopMoving from acting afterwards.
            if (Input.GetKeyDown(KeyCode.T))
            {
                particles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                moving = false;
                StopAllCoroutines();
                transform.position = targetPos;

                sprite.color = Color.white;
                movementController.enabled = true;
                controller.Enabled = true;
                controller.HardReset();
                trail.Clear();
                trail.Show();
                inputHandler.ignoreInput = false;
                GetComponent<BoxCollider2D>().enabled = true;
                inputManager.enabled = true;
                inputManager.UpdateTouchInfoAfterReload();

                if (reapearingParticle && reapearingParticle2)
                {
                    reapearingParticle.Play();
                    reapearingParticle2.Play();
                }

                onReachedDestination.Invoke();
                started = false;
            }

            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                {
                    particles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                    moving = false;
                    StopAllCoroutines();
                    transform.position = targetPos;

                    sprite.color = Color.white;
                    movementController.enabled = true;
                    controller.Enabled = true;
                    controller.HardReset();
                    trail.Clear();
                    trail.Show();
                    inputHandler.ignoreInput = false;
                    GetComponent<BoxCollider2D>().enabled = true;
                    inputManager.enabled = true;
                    inputManager.UpdateTouchInfoAfterReload();

                    if (reapearingParticle && reapearingParticle2)
                    {
                        reapearingParticle.Play();
                        reapearingParticle2.Play();
                    }

                    onReachedDestination.Invoke();
                    started = false;
                }
            }
        }

        if (moving)
        {
            // Travel counts scaled time, while the pauses in StartMoving and StopMoving count
            // unscaled time.
            timeSinceStart += Time.deltaTime;

            // Progress divides by travel time without the pauses: distance 10, speed 5 and
            // pauseTime 0.5 give travelDuration 3, so the curve input goes from 0 to 1 over 2
            // seconds.
            transform.position = Vector3.Lerp(startPos, targetPos, easeCurve.Evaluate(timeSinceStart / (travelDuration - 2 * pauseTime)));

            // main.duration was set to travelDuration in GoTo, so this fires once the travel time,
            // 2 seconds in that example, has passed.
            if (timeSinceStart > particles.main.duration - (2 * pauseTime))
            {
                var parti = new ParticleSystem.Particle[particles.main.maxParticles];
                int c = particles.GetParticles(parti);
                for (int i = 0; i < c; i++)
                {
                    // Each live particle gets the velocity that carries it onto targetPos in
                    // pauseTime seconds, the same wait StopMoving makes.
                    parti[i].velocity = (targetPos - parti[i].position) / pauseTime;
                }
                particles.SetParticles(parti, c);

                moving = false;
                StartCoroutine(StopMoving(pauseTime));
            }
        }
    }

    public void GoBackToStart()
    {
        GoTo(playerStartingPosition);
    }

    public void GoTo(Vector3 position)
    {
        GetComponent<BoxCollider2D>().enabled = false;
        controller.State.DeadOrReachToExit_UpdateStates();
        targetPos = position;
        startPos = transform.position;
        timeSinceStart = 0;

        // Alpha zero hides the sprite while only the particles show.
        sprite.color = new Color(255, 255, 255, 0);
        movementController.enabled = false;
        controller.Enabled = false;
        inputHandler.ignoreInput = true;
        inputManager.enabled = false;
        trail.Clear();
        trail.Hide();
        // A previous trip's pending StartMoving or StopMoving must not run into this one.
        StopAllCoroutines();
        StartCoroutine(StartMoving(pauseTime));

        particles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        var main = particles.main;
        // Travel time is capped at 3 seconds, so distance 30 at speed 5 still takes 3 plus both
        // pauses; particle duration and lifetime cover the whole trip.
        travelDuration = Mathf.Min(Vector3.Distance(targetPos, startPos) / speed, 3f) + 2 * pauseTime;
        main.duration = travelDuration;
        main.startLifetime = travelDuration;

        particles.Play();

        started = true;
    }

    /// <summary>
    /// Waits channelTime of real time before Update starts easing; GoTo passes pauseTime.
    /// </summary>
    IEnumerator StartMoving(float channelTime)
    {
        float timePassed = 0f;
        while (timePassed < channelTime)
        {
            timePassed += Time.unscaledDeltaTime;
            yield return null;
        }
        moving = true;
    }

    IEnumerator StopMoving(float channelTime)
    {
        float timePassed = 0f;
        while (timePassed < channelTime)
        {
            timePassed += Time.unscaledDeltaTime;
            yield return null;
        }
        // The last eased frame can stop off the target, so the position is set exactly before the
        // player reappears.
        this.transform.position = targetPos;

        sprite.color = Color.white;
        if (reapearingParticle && reapearingParticle2)
        {
            reapearingParticle.Play();
            reapearingParticle2.Play();
        }
        movementController.enabled = true;
        controller.Enabled = true;
        controller.HardReset();
        trail.Clear();
        trail.Show();
        inputHandler.ignoreInput = false;
        this.GetComponent<BoxCollider2D>().enabled = true;
        inputManager.enabled = true;
        inputManager.UpdateTouchInfoAfterReload();

        onReachedDestination.Invoke();
        started = false;
    }
}
