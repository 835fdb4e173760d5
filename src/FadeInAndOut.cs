/*
 * Makes an image pulse by easing its alpha toward a target that flips between 0 and 1 each time it
 * is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInAndOut : MonoBehaviour
{
    public Image sprite;

    /// <summary>
    /// Starts at 0, so the first leg fades the image toward transparent.
    /// </summary>
    private float _targetAlpha; 
    [SerializeField] private float _startTime; 

    private float _diff;
    private float _rate;

    void Start()
    {
        _diff = Mathf.Abs(sprite.color.a - _targetAlpha);
        _rate = 0;
    }

    // Update is called once per frame
    void Update()
    {
            if (_diff > 0.05f)
            {
                float alpha = Mathf.Lerp(sprite.color.a, _targetAlpha, Time.deltaTime * 0.0001f);
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
                _diff = Mathf.Abs(alpha - _targetAlpha);

                Debug.Log(alpha + "dif" + _diff + "rate" + _rate);
            }
            else
            {

                // Snaps to the target reached, then switches the target between 0 and 1.
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, _targetAlpha);
                // Taking the absolute value of the target minus 1 maps 0 to 1 and 1 to 0.
                _targetAlpha = Mathf.Abs(_targetAlpha - 1);
                _diff = Mathf.Abs(sprite.color.a - _targetAlpha);
            }
    }
}
