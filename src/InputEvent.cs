/*
 * Serializable two-string UnityEvent; the chat controller fires it with message and room.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class InputEvent : UnityEvent<string,string> {

}
