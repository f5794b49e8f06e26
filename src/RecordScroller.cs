/*
 * A generic virtual scroller that shows a long list of records with a small, fixed pool of panels.
 * Init supplies the container, the panels, their transforms and the row height. Display stores the
 * records, sizes the container to hold them all and forces a redraw. UpdateView is called on
 * scroll. It works out the first visible record from the container offset, places each pooled
 * panel on its row and raises OnDisplayRecord so the owner fills the panel. A handler must be
 * subscribed before Display.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class RecordScroller<RecordData, RecordPanel>
{
	public delegate void DisplayRecordHandler (RecordScroller<RecordData, RecordPanel> sender, int recordIndex, RecordData data, RecordPanel panel);
	public event DisplayRecordHandler OnDisplayRecord;
	
	//these will be set in the init, based on what the controlling script supplies
	public List<RecordPanel>			recordPanelPool;
	public List<RectTransform>			recordPanelTransformPool;
	public RectTransform				recordContainer;
	//from here they are managed internally by this class.
	
	public List<RecordData>				records = new List<RecordData>();
	public float						recordPanelHeight = 291.8f;

	public int							prevDisplayedStartRecord = -1;

	public void Init (Transform recordContainer, List<RecordPanel> recordPanelPool, List<Transform> recordPanelTransformPool, float recordPanelHeight)
	{
		// The pools are matched by index: panel i is moved through recordPanelTransformPool[i].
		this.recordContainer = recordContainer as RectTransform;
		this.recordPanelTransformPool = new List<RectTransform>();

		this.recordPanelPool = recordPanelPool;
		foreach (Transform trans in recordPanelTransformPool)
		{
			this.recordPanelTransformPool.Add(trans as RectTransform);
		}

		this.records.Clear();
		this.recordPanelHeight = recordPanelHeight;
	}

	public void Display (List<RecordData> records)
	{
		this.records = records;

		int recordNumber = records.Count;

		Vector2 size = recordContainer.sizeDelta;
		// The container height is rows times row height, so 5 records at 291.8 give 1459.
		size.y = (recordPanelHeight * recordNumber);
		recordContainer.sizeDelta = size;

		// Resetting to -1 makes UpdateView redraw even if the scroll offset didn't change.
		prevDisplayedStartRecord = -1;
		UpdateView();
	}

	//this is call by all scroll events
	public void UpdateView ()
	{
		float offset = recordContainer.anchoredPosition.y;

		// With the default height of 291.8, an offset of 600 gives floor(2.06) = 2 as the first
		// visible record.
		int offsetRecord = Mathf.FloorToInt(offset / recordPanelHeight);
		int totalRecordNum = records.Count;
		if (offsetRecord < 0)
		{
			offsetRecord = 0;
		}
		else if (offsetRecord >= totalRecordNum - recordPanelPool.Count)
		{
			// The start is clamped so the pool ends on the last record. With 10 records and 4
			// panels, any start from 6 up becomes 6.
			offsetRecord = totalRecordNum - recordPanelPool.Count;
		}
		// When there are fewer records than panels, the clamp above goes negative. This resets it
		// to 0.
		if (offsetRecord < 0)
		{
			offsetRecord = 0;
		}
		
		//skip refresh if we can
		if (prevDisplayedStartRecord == offsetRecord)
		{
			return;
		}
		// A redraw happens only when the scroll crosses into a new row.
		prevDisplayedStartRecord = offsetRecord;

		int startingRecord = offsetRecord;
		// Rows go downward from the top, so record k sits at y = -k * height.
		float yPos = startingRecord * -recordPanelHeight;
		for (int i = 0; i < recordPanelPool.Count; ++i)
		{
			int recordIndex = i + offsetRecord;
			if (recordIndex >= totalRecordNum)
			{
				// When the records run out, the loop stops and the remaining pooled panels are not
				// updated.
				return;
			}
			RecordData data = records[recordIndex];
			OnDisplayRecord.Invoke(this, recordIndex, data, recordPanelPool[i]);

			RectTransform tran = recordPanelTransformPool[i];
			Vector2 pos = tran.anchoredPosition;
			pos.y = yPos;
			tran.anchoredPosition = pos;
		
			yPos -= recordPanelHeight;
		}
	}

}
