/*
 * Rewarded video button built on Unity's Monetization API. Start wires the button to ShowAd and
 * initializes Monetization with test mode off, and Update enables the button only while the
 * placement is ready. ShowAd runs only when the game is not the full version. HandleShowResult
 * grants a life and restarts the current level after a finished video, and shows a message for a
 * skipped or failed one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Monetization;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class UnityAdsButton : MonoBehaviour
{
    Button adButton;
    [SerializeField]
    UIPanel purchasingResultBox;
    [SerializeField]
    Text purchasingResultText;

    /// <summary>
    /// Placement shown by ShowAd and polled by Update; it is hidden in the Inspector, so only code
    /// can change it.
    /// </summary>
    [HideInInspector]
    public string placementId = "rewardedVideo";

    string gameId = "YOUR_UNITY_ADS_GAME_ID";

    // Start is called before the first frame update
    void Start()
    {

        adButton = GetComponent<Button>();

        if (adButton)
        {
            adButton.onClick.AddListener(ShowAd);
        }


        if (Monetization.isSupported)
        {
            Monetization.Initialize(gameId, false);
        }
    }

    void Update()
    {
        if (adButton)
        {
            // Polled every frame, so the button follows the placement's readiness without any
            // callback.
            adButton.interactable = Monetization.IsReady(placementId);
        }
    }

    public void ShowAd()
    {
        if (GameManager.Instance.fullGame == false)
        {
            ShowAdCallbacks options = new ShowAdCallbacks();
            options.finishCallback = HandleShowResult;

            ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

            ad.Show(options);
        }
    }

    /// <summary>
    /// Each branch hides the UIPanel on this button's own object. ReloadLevel runs only when a
    /// Player-tagged object exists, so outside a level only the life is added.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            LifeManager.Instance.AddLife();
            GetComponent<UIPanel>().Hide();
            if (GameObject.FindGameObjectWithTag("Player"))
                LevelManager.Instance.ReloadLevel(true);
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.Log("PurchaseFailed");
            GetComponent<UIPanel>().Hide();
            purchasingResultText.text = "You must not skipped the video to give the reward.";
            purchasingResultBox.Show();
            Debug.LogWarning("The player skipped the video - DO NOT REWARD!");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.Log("PurchaseFailed");
            GetComponent<UIPanel>().Hide();
            purchasingResultText.text = "The ad failed to show.";
            purchasingResultBox.Show();
            Debug.LogError("Video failed to show");
        }
        else
        {
            Debug.Log("PurchaseFailed");
            GetComponent<UIPanel>().Hide();
            purchasingResultText.text = "The ad failed to show.";
            purchasingResultBox.Show();
            Debug.LogError("Video failed to show");
        }
    }
}
