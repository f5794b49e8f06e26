/*
 * Pages content horizontally by sliding its RectTransform toward the current page's position every
 * frame. The page count is recomputed whenever the content width changes. A horizontal drag moves
 * one page, and page changes raise PageChangedEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
public class PageScroller : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler {

	[Tooltip("The content to be page scrolled")]
	public GameObject content;
		
	[Tooltip("How wide/high is a page in pixels")]
	public float pageSize = 100;
		
	[Tooltip("The default page this content starts on (0 Based - Page 1 is actually Page 0)")]
	public int currentPage = 0;

	[Tooltip("How snappy or not snappy the pages turn")]
	public float elasticity = 10;
		
	[Tooltip("If dragged more than this many pixels the page will turn")]
	public float dragSensitivity = 10;

	[Tooltip("Margins taken away from content size to help calculate true page count")]
	public float marginLeft, marginRight;
		
	/// <summary>
	/// -1 never matches a real width, so the first UpdatePages call always computes the page count.
	/// </summary>
	private float orgSizeX = -1;
	
	private int numPages = 0;
		
	/// <summary>
	/// This is the content's starting local x, which is the position for page 0. Every other page
	/// is offset from it.
	/// </summary>
	private float orgPosX;		
	private RectTransform contentPosition;
	
	private Vector3 posStart;
	// Use this for initialization
	void Start () {
		contentPosition = content.GetComponent<RectTransform>();
		orgPosX = contentPosition.localPosition.x;
		
		UpdatePages ();
		
	}

	public event System.EventHandler PageChangedEvent;
    public event System.EventHandler NumberOfPagesChangedEvent;

    private void UpdatePages(){
		// Work is done only when the content width has changed since the last computation.
		if (orgSizeX != contentPosition.sizeDelta.x) {
            int tempNumPages = numPages;

			// For example, a width of 350 with 25 for each margin gives 300, and 300 / 100 is 3
			// pages. A width of zero or less is clamped to a tiny value, so the result is at least
			// 1 page.
			float x = contentPosition.sizeDelta.x-marginLeft-marginRight;
			if(x <= 0){
				x = 0.001f;
			}
			numPages = Mathf.CeilToInt (x / pageSize);
			// If the count shrinks below the current page, the current page is reset to 0 rather
			// than to the last page.
			if (currentPage < 0 || currentPage >= numPages) 
            {
				Debug.LogWarning ("PageScroller: UpdatePages() CurrentPage set outside the range of available pages");
				currentPage = 0;
			}

			orgSizeX = contentPosition.sizeDelta.x;

            if (tempNumPages != numPages && NumberOfPagesChangedEvent != null)
            {
                NumberOfPagesChangedEvent(this, null);
            }
        }
		
	}
	
	// Update is called once per frame
	void Update () {
		UpdatePages ();
		
		// For example, page 2 with pageSize 100 targets orgPosX - 200.
		float destPosX = orgPosX - (currentPage*pageSize);
		
		// Each frame covers a fraction of the remaining distance equal to elasticity * deltaTime,
		// which gives an ease-out motion. Lerp clamps t at 1, so a very large step snaps straight
		// to the target.
		float posX = Mathf.Lerp (contentPosition.localPosition.x, destPosX, elasticity * Time.deltaTime);
		
		contentPosition.localPosition = new Vector3 (posX, contentPosition.localPosition.y, contentPosition.localPosition.z);
	}
	
	public void OnBeginDrag(PointerEventData eventData){
		// The start point comes from Input.mousePosition, not from eventData.
		posStart = Input.mousePosition;	
	}
	
	public void OnDrag(PointerEventData data){
	}

	public void OnEndDrag(PointerEventData eventData){
		Vector3 posEnd = Input.mousePosition;
		
		// A drag to the right of more than dragSensitivity pixels moves to the previous page, and
		// a drag to the left moves to the next page. Smaller drags change nothing.
		if(posEnd.x - posStart.x > dragSensitivity){
			PageLeft ();
		
		}else if(posEnd.x - posStart.x < -dragSensitivity){
			PageRight ();
		}
	}

	
	public void PageLeft()
	{
		currentPage --;
		
		if(currentPage < 0){
			currentPage = 0;
		}

		if (PageChangedEvent != null) {
			PageChangedEvent (this, null);
		}
	}
	
	public void PageRight()
	{
		currentPage ++;
		if(currentPage >= numPages ){
			currentPage = numPages-1;

		}

		if (PageChangedEvent != null) {
			PageChangedEvent (this, null);
		}
	}
	
	public int GetCurrentPage()
	{
		return currentPage;
	}

	public int GetNumberOfPages()
	{
		return numPages;
	}

	public void SetCurrentPage(int page)
	{
		currentPage = page;
		
		// An out-of-range page resets to 0 instead of being clamped. The event fires in either
		// case.
		if(currentPage < 0 || currentPage >= numPages)
		{
			Debug.LogWarning ("ContentPager: currentPage set outside the range of available pages");
			currentPage = 0;
		}

		if (PageChangedEvent != null) {
			PageChangedEvent (this, null);
		}
	}
}
