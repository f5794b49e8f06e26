/*
 * Closes BaseEventTrigger over event name and ErrorMessage for serialization.
 */
using UnityEngine;
using Konversi.Messages;
using Konversi.Events;

namespace Konversi
{
	[System.Serializable]
	public class KonversiErrorTrigger : BaseEventTrigger<string, ErrorMessage> { }
}
