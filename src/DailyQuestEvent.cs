/*
 * Declares a button and a tasks label on top of EventPane's behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyQuestEvent : EventPane
{
    public Button eventBtn;
    public TextMeshProUGUI tasksTxt;
}
