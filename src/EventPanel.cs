/*
 * Stacks a list of EventPane objects vertically and ticks them about once a second. Completed
 * panes are destroyed at start and later once they are both completed and hidden. Each frame every
 * pane slides toward a slot below the panes currently showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventPanel : MonoBehaviour
{
    public List<EventPane> events;

    public float startPosY = 235;
    public float spacingY = 165;
    public float maxMoveDelta = 3;
    private float timer = 1;

    private void Start()
    {
        // Stepping i back after RemoveAt keeps the loop from skipping the pane that moved into the
        // removed index.
        for(int i = 0; i < events.Count; i++)
        {
            EventPane pane = events[i];
            if(pane.IsCompleted())
            {
                Destroy(pane.gameObject);
                events.RemoveAt(i);
                i--;
            }
        }
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            // Adding 1 keeps the overshoot, for example -0.02 becomes 0.98, so the one-second
            // cadence does not drift.
            timer = timer+1;

            for (int i = 0; i < events.Count; i++)
            {
                EventPane pane = events[i];
                pane.UpdateEvent();
                // A completed pane is only destroyed after its hide has finished, so it is not
                // removed mid-animation.
                if(pane.IsCompleted() && pane.isHidden)
                {
                    Destroy(pane.gameObject);
                    events.RemoveAt(i);
                    i--;
                }

            }
        }

        int showingCount = 0;
        for (int i = 0; i < events.Count; i++)
        {
            // Each pane moves at most maxMoveDelta per frame toward -(startPosY + spacingY *
            // showing panes before it). Example: with A showing, B not showing and C showing, A
            // targets -235 while B and C both target -400.
            float posY = Mathf.MoveTowards(events[i].transform.localPosition.y, -(startPosY+(spacingY*showingCount)), maxMoveDelta);
            events[i].transform.localPosition = new Vector3(events[i].transform.localPosition.x, posY, events[i].transform.localPosition.z);
            if (events[i].isShowing)
                showingCount++;
        }
    }
}
