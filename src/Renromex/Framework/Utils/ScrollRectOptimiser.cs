/*
 * Keeps only the child rows near the current scroll position active and hides the rest. Refresh
 * turns the layout group and size fitter back on and reactivates every tracked child. One frame
 * later, LateUpdate collects the children in sibling order, sets which are visible, then turns
 * layout off so hidden children no longer reflow the content. After that, Update watches the
 * content's anchored y and toggles only the elements between the old and new window edges. Nothing
 * is tracked until Refresh has been called after a successful Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Renromex.Framework.Utils
{
    public class ScrollRectOptimiser : MonoBehaviour
    {
        public float rowHeight = 370f;
        public int columnCount = 4;
        public int rowCount = 4;

        public LayoutGroup layoutGroup;
        public ContentSizeFitter contentSizeFitter;
        public RectTransform content;

        /// <summary>
        /// Only this mode tracks and hides elements; without it, Refresh just re-runs layout.
        /// </summary>
        public bool aggresiveMode;

        private bool _init;
        private int refreshStep;

        private List<Transform> _elements = new List<Transform>();
        private float _rowHeight;
        private int _totalCount;
        private int _prevStart, _prevEnd;

        private float _prevY = -100f;

        /// <summary>
        /// Squared movement limit: Update reacts only when y has moved more than 10 units (10 × 10
        /// = 100), which avoids a square root.
        /// </summary>
        private float THREASHHOLD_SQRD = 100f;

        /// <summary>
        /// A missing layout group or fitter leaves _init false, so Refresh never does anything. A
        /// missing content only switches off aggressive mode, because hiding rows needs the
        /// content.
        /// </summary>
        private bool validityCheck()
        {
            if (layoutGroup == null)
            {
                Debug.LogWarning("Assign layoutGroup to ScrollRectOptimiser");
                return false;
            }

            if(contentSizeFitter == null)
            {
                Debug.LogWarning("Assign ContentSizeFitter to ScrollRectOptimiser");
                return false;
            }

            if(content == null)
            {
                aggresiveMode = false;
            }

            return true;
        }

        void Awake()
        {
            if (!validityCheck()) return;

            if (aggresiveMode)
            {
                // Each element index covers one column's share of a row. With 370 and 4 columns
                // that is 92.5 units of scroll per element, and 4 × 4 = 16 elements make up the
                // visible window.
                _rowHeight = rowHeight / columnCount;
                _totalCount = rowCount * columnCount;
            }
            else
            {
                // Disabling the component stops Update and LateUpdate from running, but Refresh
                // can still be called.
                enabled = false;
            }
            _init = true;
        }

        public void Refresh()
        {
            if (!_init) return;

            if (aggresiveMode)
            {
                // Every hidden element is reactivated before layout runs, so the layout group
                // places all of them; the list is rebuilt in LateUpdate.
                for (int i = 0; i < _elements.Count; i++)
                {
                    _elements[i].gameObject.SetActive(true);
                }
                _elements.Clear();
            }

            layoutGroup.enabled = true;
            contentSizeFitter.enabled = true;

            refreshStep = 1;
        }

        void LateUpdate()
        {
            // refreshStep 0 means idle, 1 means Refresh has just run, and 2 means layout has had a
            // frame to settle.
            if (refreshStep == 0) return;
            if (refreshStep == 1)
            {
                // have to delay it otherwise instance alignment proccess wont happen in time;
                refreshStep++;
                return;
            }

            if (aggresiveMode)
            {
                _prevY = -100f;
                for (int i = 0; i < content.childCount; i++)
                {
                    _elements.Add(content.GetChild(i));
                }
                // The list index must equal the layout position, because the row arithmetic in
                // InitialSetup and Update maps scroll offsets straight to list indices.
                _elements.Sort(CompareBySiblingIndex);

                InitialSetup();
            }

            // Turning layout off after positions are fixed keeps later SetActive(false) calls from
            // collapsing the remaining rows or shrinking the content.
            contentSizeFitter.enabled = false;
            layoutGroup.enabled = false;
            refreshStep = 0;
        }

        int CompareBySiblingIndex(Transform a, Transform b)
        {
            int indexA = a.GetSiblingIndex();
            int indexB = b.GetSiblingIndex();
            if (indexA > indexB)
            {
                return 1;
            }
            else if (indexB > indexA)
            {
                return -1;
            }
            return 0;
        }

        void InitialSetup()
        {
            float y = content.anchoredPosition.y;
            float yDif = y - _prevY;
            _prevY = y;

            // The window starts one full rowHeight behind the offset. For example, y = 1000 gives
            // (1000 − 370) / 92.5 = 6.8, which truncates to 6, and count = 22, so elements 6 to 22
            // inclusive stay active. Any y of 370 or less gives a start of 0 or below, so nothing
            // at the top is hidden.
            int start = (int)((y - rowHeight) / _rowHeight);
            int count = start + _totalCount;

            for (int i = 0; i < _elements.Count; i++)
            {
                if (i < start || i > count)
                {
                    _elements[i].gameObject.SetActive(false);
                }
                else
                {
                    _elements[i].gameObject.SetActive(true);
                }
            }

            _prevStart = start;
            _prevEnd = count;
        }

        void Update()
        {
            // The list is only filled by LateUpdate in aggressive mode, so otherwise this returns
            // every frame.
            if (_elements.Count <= 0) return;

            float y = content.anchoredPosition.y;
            float yDif = y - _prevY;

            if (yDif * yDif > THREASHHOLD_SQRD)
            {
                _prevY = y;
                int start = (int)((y - rowHeight) / _rowHeight);
                int count = start + _totalCount;

                // The window moved forward, so only indices from the old start up to the new end
                // are visited. Those before the new start are hidden, and the rest in that
                // range are shown. The clamps keep the indices inside the list.
                if (start > _prevStart)
                {
                    int start1 = Mathf.Max(_prevStart, 0);
                    int count1 = Mathf.Min(count + 1, _elements.Count);
                    for (int i = start1; i < count1; i++)
                    {
                        if (i < start)
                        {
                            _elements[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            _elements[i].gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    // The window moved back or stayed put, so indices from the new start up to the
                    // old end are visited. Those past the new end are hidden and the others
                    // shown.
                    int start1 = Mathf.Max(start, 0);
                    int count1 = Mathf.Min(_prevEnd + 1, _elements.Count);
                    for (int i = start1; i < count1; i++)
                    {
                        if (i > count)
                        {
                            _elements[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            _elements[i].gameObject.SetActive(true);
                        }
                    }
                }
                // These edges bound the range the next scroll step has to touch.
                _prevStart = start;
                _prevEnd = count;
            }
        }
    }
}
