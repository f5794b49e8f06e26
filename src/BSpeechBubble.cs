/*
 * Shows a message in a TextMeshPro label by turning on its container, and hides the bubble by
 * turning the container off.
 */
using UnityEngine;
using TMPro;

public class BSpeechBubble : MonoBehaviour
{

    public Transform container;

    public TextMeshProUGUI lblMessage;


    public void ShowSpeechBubble(string msg)
    {
        lblMessage.text = msg;
        container.gameObject.SetActive(true);
    }
    public void HideSpeechBubble()
    {
        container.gameObject.SetActive(false);
    }
}
