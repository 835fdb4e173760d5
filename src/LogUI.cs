/*
 * While enabled, mirrors Unity log messages into an on-screen list. Each message clones uiItem
 * under uiList: yellow for warnings, dark for plain logs and red for every other type. Show and
 * Hide move the panel by 1080 units vertically.
 */
using UnityEngine;
using UnityEngine.UI;


public class LogUI : MonoBehaviour
{
    public GameObject uiList, uiItem;

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled panel stops adding items.
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Warning)
        {
            GameObject temp = Instantiate(uiItem, uiList.transform);
            temp.GetComponentInChildren<Text>().text = logString + "\n--------------------------------------\n" + stackTrace;
            temp.GetComponent<Image>().color = new Color(1.0f, 0.8f, 0.0f);

        }
        else if (type == LogType.Log)
        {
            GameObject temp = Instantiate(uiItem, uiList.transform);
            // Plain logs get a fixed 1000 by 80 item and no stack trace.
            temp.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 80);
            temp.GetComponentInChildren<Text>().text = logString;
            temp.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f);

        }
        else
        {
            GameObject temp = Instantiate(uiItem, uiList.transform);
            temp.GetComponentInChildren<Text>().text = logString + "\n--------------------------------------\n" + stackTrace;
            temp.GetComponent<Image>().color = new Color(0.8f, 0.0f, 0.0f);
        }
    }

    public void Show()
    {
        // Show and Hide shift the panel relative to its current position, so calls must alternate;
        // two Shows in a row move it 2160 up.
        GetComponent<RectTransform>().anchoredPosition +=
            1080.0f * Vector2.up;
    }

    public void Hide()
    {
        GetComponent<RectTransform>().anchoredPosition -=
            1080.0f * Vector2.up;
    }

}
