/*
 * Closes BaseEventTrigger over event name and string message for serialization.
 */
using UnityEngine;
using Konversi.Messages;
using Konversi.Events;

namespace Konversi
{
	[System.Serializable]
	public class KonversiMessageTrigger : BaseEventTrigger<string, Message<string>> { }
}
