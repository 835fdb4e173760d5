/*
 * Shows the lives count, or ∞ in the full game, refreshed every frame; a click opens the panel
 * named "Show ad UI", which is looked up once when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class lifeButtonLevelSelection : MonoBehaviour
{
    Button adButton;
    [SerializeField]
    Text livesCount;

    void Start()
    {
        adButton = GetComponent<Button>();
        UIPanel adUI = GameObject.Find("Show ad UI").GetComponent<UIPanel>();

        if (adButton)
        {

            adButton.onClick.AddListener(adUI.Show);
        }
        if (GameManager.Instance.fullGame == true)
        {
            livesCount.text = "∞";
            // Disabling the Button component stops clicks from opening the ad panel.
            GetComponent<Button>().enabled = false;
        }
    }

    void Update()
    {
        if (GameManager.Instance.fullGame == false)
        {
            livesCount.text = DataManager.LivesCount.ToString();
        }
        else
        {
            livesCount.text = "∞";
        }

    }
    public void ChangeCountToInfinity()
    {
        livesCount.text = "∞";
        GetComponent<Button>().enabled = false;
    }
}
