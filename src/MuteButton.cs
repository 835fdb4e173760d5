/*
 * Keeps a mute button's sprite in step with DataManager.muted. Pressing it toggles mute through
 * GameManager, gives light haptics on mobile and refreshes the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _muteSprite;
    [SerializeField] private Sprite _unmuteSprite;

    private void Start()
    {
        _image.sprite = DataManager.muted ? _muteSprite : _unmuteSprite;
    }

    public void ToggleMute()
    {
        GameManager.Instance.ToggleMute();
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }

        // Re-runs Start to read the new muted flag and swap the sprite.
        Start();
    }
}
