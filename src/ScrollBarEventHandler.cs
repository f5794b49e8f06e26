/*
 * Re-raises the EventSystem begin-drag and end-drag callbacks as C# events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class ScrollBarEventHandler : MonoBehaviour , IBeginDragHandler, IEndDragHandler
{
	public event Action OnBeginDragEvent;
	public void OnBeginDrag(PointerEventData data)
	{
		// The event is null when nobody has subscribed, so it is checked before invoking.
		if(OnBeginDragEvent != null)
			OnBeginDragEvent.Invoke();
	}

	public event Action OnEndDragEvent;
	public void OnEndDrag(PointerEventData data)
	{
		if(OnEndDragEvent != null)
			OnEndDragEvent.Invoke();
	}
}
