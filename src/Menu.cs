/*
 * Turns the RectTransforms in LevelsTransform like a ring of chapter panels. A right swipe or the
 * Up key shifts each panel into the place of the one before it, and the first panel takes the last
 * place. A left swipe or the Down key does the reverse. Targets are fixed when the move starts.
 * The move eases each frame and snaps once panel 0 is close. It needs at least one panel, because
 * index Length - 1 is used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    // Start is called before the first frame update

    private bool swipeStart;

    public RectTransform[] LevelsTransform;

    private Vector2 startPosition;

    /// <summary>
    /// World positions each panel is moving toward, filled at the start of a move and used until it
    /// ends.
    /// </summary>
    private Vector3[] targetPositions;

    private bool SwipeUpForChangeChapter;

    private bool SwipeDownForChangeChapter;

    private float SwipeSpeed = 3f;

    void Start()
    {
        swipeStart = false;

    }

    // Update is called once per frame
    void Update()
    {

        // Only the first touch is read, and a touch that ends where it began moves nothing.
        // A swipe that ends while the ring still turns is ignored, as the keys are below.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                swipeStart = true;

                startPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended && !SwipeUpForChangeChapter && !SwipeDownForChangeChapter)
            {
                // Only x is compared, so a mostly vertical swipe still counts by its small
                // sideways part. A rightward swipe is the same move as Up.
                if (swipeStart && startPosition.x < touch.position.x)
                {
                    Debug.Log("here");
                    targetPositions = new Vector3[LevelsTransform.Length];

                    // With panels A, B and C, the targets become [C's place, A's place, B's
                    // place], so A goes to C's spot, B to A's and C to B's.
                    targetPositions[0] = LevelsTransform[LevelsTransform.Length - 1].position;

                    for (int i = 1; i < LevelsTransform.Length; i++)
                    {
                        targetPositions[i] = LevelsTransform[i - 1].position;
                    }

                    SwipeUpForChangeChapter = true;
                }
                else if (swipeStart && startPosition.x > touch.position.x)
                {
                    targetPositions = new Vector3[LevelsTransform.Length];

                    // Reverse order: with A, B and C, the targets become [B's place, C's place,
                    // A's place].
                    targetPositions[LevelsTransform.Length - 1] = LevelsTransform[0].position;

                    for (int i = 0; i < LevelsTransform.Length - 1; i++)
                    {
                        targetPositions[i] = LevelsTransform[i + 1].position;
                    }

                    SwipeDownForChangeChapter = true;
                }
            }
        }

        // Up and Down are ignored while either move runs.
        if (Input.GetKeyUp(KeyCode.UpArrow) && !SwipeUpForChangeChapter && !SwipeDownForChangeChapter)
        {
            targetPositions = new Vector3[LevelsTransform.Length];

            targetPositions[0] = LevelsTransform[LevelsTransform.Length - 1].position;

            for (int i = 1; i < LevelsTransform.Length; i++)
            {
                targetPositions[i] = LevelsTransform[i - 1].position;
            }

            SwipeUpForChangeChapter = true;
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow) && !SwipeUpForChangeChapter && !SwipeDownForChangeChapter)
        {
            targetPositions = new Vector3[LevelsTransform.Length];

            targetPositions[LevelsTransform.Length - 1] = LevelsTransform[0].position;

            for (int i = 0; i < LevelsTransform.Length - 1; i++)
            {
                targetPositions[i] = LevelsTransform[i + 1].position;
            }

            SwipeDownForChangeChapter = true;
        }


        if (SwipeUpForChangeChapter)
        {
            // A squared distance above 8 means panel 0 is more than about 2.83 units from its
            // target. Only panel 0 is checked, and all panels snap together when it arrives.
            if (Vector3.SqrMagnitude(LevelsTransform[0].position - targetPositions[0]) > 8f)
            {
                for (int i = 0; i < LevelsTransform.Length; i++)
                {
                    // Each frame covers deltaTime × 3 of the remaining gap, about 5% at 60 fps.
                    LevelsTransform[i].position = Vector3.Lerp(LevelsTransform[i].position, targetPositions[i], Time.deltaTime * SwipeSpeed);
                }
            }
            else
            {
                for (int i = 0; i < LevelsTransform.Length; i++)
                {
                    LevelsTransform[i].position = targetPositions[i];
                }

                // The move is over; the flags below let new swipes and key presses start a move
                // again.
                swipeStart = false;

                SwipeUpForChangeChapter = false;
            }
        }

        if (SwipeDownForChangeChapter)
        {
            if (Vector3.SqrMagnitude(LevelsTransform[0].position - targetPositions[0]) > 8f)
            {
                for (int i = 0; i < LevelsTransform.Length; i++)
                {
                    LevelsTransform[i].position = Vector3.Lerp(LevelsTransform[i].position, targetPositions[i], Time.deltaTime* SwipeSpeed);
                }
            }
            else
            {
                for (int i = 0; i < LevelsTransform.Length; i++)
                {
                    LevelsTransform[i].position = targetPositions[i];
                }

                swipeStart = false;

                SwipeDownForChangeChapter = false;
            }
        }




    }
}
