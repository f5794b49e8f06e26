/*
 * Virtualized list that reuses a fixed pool of record panes to show an object array of any length,
 * laid out vertically or horizontally inside this panel's own RectTransform. Display sizes the
 * panel to fit every record and unassigns the pool. Each frame, Update reads the panel's
 * anchoredPosition as the scroll offset, works out the first visible record, and assigns free
 * panes to records that are in range but not yet shown. Panes hold their record in recordIndex,
 * which is -1 while unassigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecordScrollerPanel : MonoBehaviour
{
    public Mask mask;
    private List<BaseRecordPane> recordPanelPool;
    private object[] recordData;
    public BaseRecordPane recordPanelPrefab;
    /// <summary>
    /// Number of panes built. It should cover the records visible at once.
    /// </summary>
    public int poolSize;
    public float recordPanelHeight = 300;
    /// <summary>
    /// Added to the scroll offset before dividing by the height, which shifts the record treated as
    /// first.
    /// </summary>
    public float recordOverlap;
    public bool flipSiblingOrder;
    public Vector2 prefabOffSet = new Vector2(0, 0);

    /// <summary>
    /// -1 forces the next Update to lay panes out. Otherwise, Update skips its work while the first
    /// visible record is unchanged.
    /// </summary>
    private int prevDisplayedStartRecord = -1;

    /// <summary>
    /// The panel itself is what scrolls. Its anchoredPosition is the scroll offset and its
    /// sizeDelta is the full list length.
    /// </summary>
    private RectTransform recordContainer
    {
        get {return transform as RectTransform;}
    }

    /// <summary>
    /// Padding is the size of the prefab offset, added once at each end of the list in Display.
    /// </summary>
    private float GetVerticalPadding()
    {
        return Mathf.Abs(prefabOffSet.y);
    }

    private float GetHorizontalPadding()
    {
        return Mathf.Abs(prefabOffSet.x);
    }

    public bool verticalLayout = true;

    public void OnEnable()
    {
        ValidatePool();
    }

    /// <summary>
    /// Builds the pool only when it is missing or empty, so repeated enables and Display calls
    /// reuse the same poolSize panes. Each pane starts inactive at the panel origin.
    /// </summary>
    private void ValidatePool()
    {
        if(recordPanelPool == null || recordPanelPool.Count == 0)
        {
            recordPanelPool = new List<BaseRecordPane>();
            for(int i= 0; i < poolSize; i++)
            {
                BaseRecordPane pane = Instantiate(recordPanelPrefab);
                pane.gameObject.SetActive(false);
                pane.transform.SetParent(transform, false);
                pane.transform.localPosition = new Vector3(0, 0,0);
                recordPanelPool.Add(pane);
            }
        }

        // Turning the mask off and on runs its setup again over the panes now under it.
        if(mask != null)
        {
            mask.enabled = false;
            mask.enabled = true;
        }
    }

    public void OnDisable()
    {
        // Clearing the data makes Update return early, so the panes stay hidden until Display
        // supplies new records.
        recordData = null;
        foreach(BaseRecordPane pane in  recordPanelPool)
        {
            pane.gameObject.SetActive(false);
        }
    }

    //we need to reset the scroll amount when data list changes
    private void ResetScrollPosition()
    {
        RectTransform containerTran = transform as RectTransform;
        Vector2 pos = containerTran.anchoredPosition;
        pos.y = 0;
        containerTran.anchoredPosition = pos;
    }

    /// <summary>
    /// Sets the scroll offset so the given record comes first. Example: with a height of 300, index
    /// 4 gives y 1200, and Update turns that back into first record floor(1200/300) = 4.
    /// </summary>
    public void ScrollToRecordIndex(int index)
    {
        RectTransform localRect = transform as RectTransform;
        Vector2 pos = localRect.anchoredPosition;

        if(verticalLayout)
            pos.y = recordPanelHeight * index;
        else
            pos.x = -recordPanelHeight * index + GetHorizontalPadding();

        localRect.anchoredPosition = pos;
    }

    /// <summary>
    /// records must be non-null. An empty array leaves every pane hidden because Update returns
    /// early.
    /// </summary>
    public void Display(object[] records)
    {
        ValidatePool();

        foreach(BaseRecordPane pane in recordPanelPool)
        {
            // Unassigning every pane and resetting prevDisplayedStartRecord makes the next Update
            // lay out all panes from scratch.
            pane.recordIndex = -1;
            pane.gameObject.SetActive(false);
        }

        prevDisplayedStartRecord = -1;
        recordData = records;
        int recordCount = records.Length;

        Vector2 sizeDelta = recordContainer.sizeDelta;
        // Example: 20 records of height 300 with a prefab y offset of -10 give 20*300 + 2*10 =
        // 6020.
        if(verticalLayout)
            sizeDelta.y = recordPanelHeight * recordCount + GetVerticalPadding()*2;
        else
            sizeDelta.x = recordPanelHeight * recordCount + GetHorizontalPadding()*2;
        recordContainer.sizeDelta = sizeDelta;

        // Calling Update directly shows the first records at once instead of on the next frame.
        Update();
    }

    public void Update()
    {
        if(recordData == null || recordData.Length == 0)
            return;

        // Horizontal scrolling moves the panel toward negative x, so x is negated to get a growing
        // offset.
        float currentY = verticalLayout ? recordContainer.anchoredPosition.y : -recordContainer.anchoredPosition.x;

        // Example: with a height of 300, an overlap of 0 and an offset of 950, this gives
        // floor(950/300) = 3.
        int currentTopDisplayRecord = Mathf.FloorToInt((currentY+recordOverlap)/recordPanelHeight);
        int recordDataCount = recordData.Length;

        // Clamping keeps a full pool inside the data. With 20 records and 6 panes, the first
        // record cannot exceed 14. With fewer records than panes, the bound is negative, and the
        // next check lifts the value back to 0.
        if(currentTopDisplayRecord < 0)
            currentTopDisplayRecord = 0;
        else if(currentTopDisplayRecord >= recordDataCount - recordPanelPool.Count)
            currentTopDisplayRecord = recordDataCount - recordPanelPool.Count;

        //stop the account from going negatie and going over the end
        if(currentTopDisplayRecord < 0)
            currentTopDisplayRecord = 0;


        if(prevDisplayedStartRecord == currentTopDisplayRecord)
            return;

        prevDisplayedStartRecord = currentTopDisplayRecord;

        int minDisplayedRecord = currentTopDisplayRecord;

        // recordY tracks the next slot's offset, growing more negative down the list. It advances
        // one height per slot, including slots already shown.
        float recordY = minDisplayedRecord * -recordPanelHeight;
        int poolCount = recordPanelPool.Count;
        int maxDisplayedRecord = currentTopDisplayRecord + recordPanelPool.Count;

        if(maxDisplayedRecord >= recordData.Length)
            maxDisplayedRecord = recordData.Length - 1;

        for(int i = 0; i < poolCount; i++)
        {
            int recordToDisplayIndex = i + currentTopDisplayRecord;

            // Past the end of the data, the method ends here unless flipSiblingOrder is set. In
            // that case the loop continues so the reordering below still runs.
            if(recordToDisplayIndex >= recordDataCount)
            {
                if(!flipSiblingOrder)
                    return;
                else
                    continue;
            }

            // A record already held by a pane keeps that pane and position, so only newly visible
            // records are drawn.
            bool alreadyDisplayed = false;
            for(int j = 0; j < poolCount; j++)
            {
                if(recordPanelPool[j].recordIndex == recordToDisplayIndex)
                {
                    alreadyDisplayed = true;
                    break;
                }
            }
            if(alreadyDisplayed)
            {
                recordY -= recordPanelHeight;
                continue;
            }

            // A pane is free when it is unassigned or its record lies outside minDisplayedRecord
            // up to but not including maxDisplayedRecord. The loop does not break, so the last
            // free pane is taken. When none is free, the record is skipped for this pass.
            int usePoolIndex = -1;
            for(int j = 0; j < poolCount; j++)
            {
                //if the pool index is not initialized yet or is less than the new range then set it as free
                if(recordPanelPool[j].recordIndex == -1 || recordPanelPool[j].recordIndex < minDisplayedRecord || recordPanelPool[j].recordIndex >= maxDisplayedRecord)
                {
                    usePoolIndex = j;
                }
            }

            if(usePoolIndex == -1)
            {
                continue;
            }


            recordPanelPool[usePoolIndex].recordIndex = recordToDisplayIndex;
            recordPanelPool[usePoolIndex].Display(recordData[recordToDisplayIndex], recordToDisplayIndex);

            RectTransform panelRectTran = recordPanelPool[usePoolIndex].transform as RectTransform;
            Vector2 pos = panelRectTran.anchoredPosition;
            // Example: record 3 at a height of 300 has recordY -900. It is placed at y -900 plus
            // the y offset when vertical, or at x 900 plus the x offset when horizontal.
            if(verticalLayout)
            {
                pos.x = prefabOffSet.x;
                pos.y = recordY + prefabOffSet.y;
            }
            else
            {
                pos.x = -recordY + prefabOffSet.x;
                pos.y = prefabOffSet.y;
            }

            panelRectTran.anchoredPosition = pos;

            recordY -= recordPanelHeight;
            recordPanelPool[usePoolIndex].gameObject.SetActive(true);
        }

        // Each visible pane is moved to sibling index 0 in ascending record order. The highest
        // record ends up first and is drawn behind, so earlier records draw over later ones where
        // panes overlap.
        if(flipSiblingOrder)
        {
            for(int i = minDisplayedRecord; i <= maxDisplayedRecord; i++)
            {
                BaseRecordPane pane = GetRecordPane(i);
                if(pane != null)
                    pane.transform.SetSiblingIndex(0);
            }
        }
    }

    /// <summary>
    /// Linear search of the pool that returns null when no pane holds that record.
    /// </summary>
    private BaseRecordPane GetRecordPane(int recordIndex)
    {
        for(int i = 0; i < recordPanelPool.Count; i++)
            if(recordPanelPool[i].recordIndex == recordIndex)
                return recordPanelPool[i] ;

        return null;
    }
}
