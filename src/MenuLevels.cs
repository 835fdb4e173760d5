/*
 * LoadLevel plays an FMOD one-shot at the button's position and starts a coroutine that grows the
 * button's RectTransform to scale 1.5. The coroutine uses unscaled time, so it also runs while
 * Time.timeScale is 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuLevels : MonoBehaviour
{
    // Start is called before the first frame update
    private bool startToLoad;

    [FMODUnity.EventRef]
    public string ButtonSound;

    public void Start()
    {
        StopCoroutine(TransitionScaleOfLevelButton());
        startToLoad = false;
    }

    public void LoadLevel()
    {
        FMODUnity.RuntimeManager.PlayOneShot(ButtonSound, transform.position);

        StartCoroutine(TransitionScaleOfLevelButton());
    }

    private IEnumerator TransitionScaleOfLevelButton()
    {
        float rate = 0;

        RectTransform ButtonRectTransform = this.GetComponent<RectTransform>();

        float diff = Mathf.Abs(ButtonRectTransform.localScale.x - 1.5f);

        while (diff > 0.05f)
        {
            // rate keeps the velocity between frames. The smoothing time is 0.3 s and the speed is
            // capped at 10 units per second. Only x is read, and all three axes are set to it.
            float scale = Mathf.SmoothDamp(ButtonRectTransform.localScale.x, 1.5f, ref rate, 0.3f, 10f, Time.unscaledDeltaTime);

            ButtonRectTransform.localScale = new Vector3(scale, scale, scale);

            diff = Mathf.Abs(ButtonRectTransform.localScale.x - 1.5f);

            if (diff < 0.06f && !startToLoad)
            {
                startToLoad = true;
            }

            yield return null;
        }

        // The loop stops within 0.05 of 1.5, so this sets the exact final scale.
        ButtonRectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);


    }

}
