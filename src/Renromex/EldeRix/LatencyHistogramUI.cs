/*
 * Draws an immediate-mode bar chart of recent latency values over a panel, newest on the right,
 * shown or hidden by a HistogramUIRecognizer on the same GameObject. Start derives the column
 * layout from the panel's scaled size, Update picks the first histogram from EldeRixGameInterface
 * once visible, and OnGUI draws the bars and the newest value.
 */
using UnityEngine;

namespace Renromex.EldeRix
{
    [ExecuteInEditMode]
    public class LatencyHistogramUI : MonoBehaviour
    {
        public bool Visible;
        public RectTransform Panel;
        public Gradient Colors;
        public float DisplayActivationDelay;

        private Vector2 PanelSize;

        public LatencyHistogram Histogram { get; private set; }

        private int rowCount;

        private float rowHeight;
        private float rowWidth = 10f;
        private float rowGap = 1f;

        private float rowSize;

        public int MaxExpectedLatency;

        private GUIStyle textStyle;

        private Texture2D columnTexture;

        private HistogramUIRecognizer displayToggle;

        // Use this for initialization
        private void Start()
        {
            this.PanelSize.x = this.Panel.sizeDelta.x * this.Panel.localScale.x;
            this.PanelSize.y = this.Panel.sizeDelta.y * this.Panel.localScale.y;

            this.rowHeight = this.PanelSize.y - this.rowWidth;
            // Each column takes rowWidth plus rowGap, 11 units by default, so a panel 220 units
            // wide gives 20 columns.
            this.rowCount = (int)(this.PanelSize.x / (this.rowGap + this.rowWidth));
            this.rowSize = this.rowGap + this.rowWidth;

            this.textStyle = new GUIStyle();
            this.textStyle.normal.textColor = Color.white;
            this.textStyle.fontSize = 20;

            this.AttachDisplayTrigger();
        }

        private void AttachDisplayTrigger()
        {
            this.displayToggle = gameObject.GetComponent<HistogramUIRecognizer>();
            if (this.displayToggle != null)
            {
                this.displayToggle.Listener.InputActivationDelay = this.DisplayActivationDelay;
                this.displayToggle.Triggered += delegate { this.Visible = !this.Visible; };
            }
        }

        private Vector2 positionToScreen(int position)
        {
            // Column 0 sits rowWidth in from the panel's right edge and each later column moves
            // rowSize further left; y sits just above the panel's bottom edge.
            return new Vector2(this.Panel.position.x + this.PanelSize.x * 0.5f - this.rowSize * position - rowWidth, this.Panel.position.y - this.PanelSize.y * 0.5f + this.rowGap + this.rowWidth * 0.5f);
        }

        private Vector2 positionRelativeTopLeft(int x, int y)
        {
            return new Vector2(this.Panel.position.x - this.PanelSize.x * 0.5f + x, this.Panel.position.y + this.PanelSize.y * 0.5f + y);
        }

        private void DrawColumn(Vector2 pos, float w, float h, Color? color = null)
        {
            if (this.columnTexture == null) this.columnTexture = new Texture2D(1, 1);
            var tex = this.columnTexture;
            tex.SetPixel(0, 0, color ?? Color.green);
            tex.Apply();
            // One 1x1 texture is recoloured for every bar and set as the shared skin's box
            // background, which GUI.Box then stretches over the rectangle.
            GUI.skin.box.normal.background = tex;

            // GUI rectangles measure y downward from the top, so the screen-space y is flipped and
            // the negative height makes the bar grow upward.
            GUI.Box(new Rect(pos.x, Screen.height - pos.y, w, -h), GUIContent.none);
        }

        private void DrawLatency(Vector2 pos, int latency)
        {
            GUI.Label(new Rect(pos.x, Screen.height - pos.y, 20, 20), latency.ToString(), this.textStyle);
        }

        private void OnGUI()
        {
            if (!this.Visible) return;
            if (this.Histogram == null) return;

            var column = 0;
            LatencyMeasurements entry = default(LatencyMeasurements);

            var i = this.Histogram.Count - 1;


            for (; i >= 0 && column + 1 <= this.rowCount; i--)
            {
                entry = this.Histogram[i];
                // Entries are walked newest first; the loop condition tests the column from the
                // previous pass and stops after the column index reaches rowCount.
                column = this.Histogram.Count - (i + 1);

                // Example: with MaxExpectedLatency 200 and a latest value of 50, the bar is a
                // quarter of rowHeight and takes the gradient colour at 0.25; values above 200
                // clamp to full height.
                var proportion = Mathf.Clamp(entry.Latest / (float)this.MaxExpectedLatency, 0f, 1f);
                DrawColumn(this.positionToScreen(column), this.rowWidth, this.rowHeight * proportion, this.Colors.Evaluate(proportion));
            }

            if (this.Histogram.Count - 1 >= 0)
            {
                entry = this.Histogram[this.Histogram.Count - 1];

                DrawLatency(this.positionRelativeTopLeft(0, 0), entry.Latest);
            }
        }

        private void Update()
        {
            // Retried each frame while no recognizer has been found, so one added after Start
            // still gets hooked up.
            if (this.displayToggle == null)
            {
                this.AttachDisplayTrigger();
            }

            if (!this.Visible) return;
            if (this.Histogram != null) return;
            if (EldeRixGameInterface.histograms.Count <= 0) return;
            this.Histogram = EldeRixGameInterface.histograms[0];
        }
    }
}
