/*
 * Closes BaseEventTrigger over int code and string text for serialization.
 */
using UnityEngine;
using Konversi.Messages;
using Konversi.Events;

namespace Konversi
{
	[System.Serializable]
	public class KonversiTechErrorTrigger : BaseEventTrigger<int, string> { }
}
