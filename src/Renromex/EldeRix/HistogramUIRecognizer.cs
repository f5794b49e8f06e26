/*
 * Detects a press held for a set time and raises an event for it. Each frame Update asks a lazily
 * chosen input source (touch if supported, else mouse, else one that never fires) whether a hold
 * has lasted long enough, and raises Triggered when it has and something is subscribed. The
 * sources share the timing kept in InputSource: a press stamps LastTime, a release clears it, and
 * Elapsed reports success once per hold.
 */
using UnityEngine;

namespace Renromex.EldeRix
{
    public class HistogramUIRecognizer : MonoBehaviour
    {
        public delegate void HistogramUiActivated();

        public event HistogramUiActivated Triggered;

        private InputSource _listener;

        internal InputSource Listener
        {
            // Chosen on first access and then kept, so the platform check runs once per component.
            get { return this._listener ?? (this._listener = this.GetPlatformInputSource()); }
        }

        private InputSource GetPlatformInputSource()
        {
            if (Input.touchSupported) return new TouchHandler();
            if (Input.mousePresent) return new MouseHandler();
            return new EmptyHandler();
        }

        private void Update()
        {
            if (!Listener.Triggered()) return;

            if (this.Triggered == null) return;
            Debug.Log("Triggered");
            Triggered();
        }

        internal abstract class InputSource
        {
            public static float OFF = -1f;
            public static float DEFAULT_ACTIVATION_DELAY = 30f;

            private float _delay = DEFAULT_ACTIVATION_DELAY;
            protected float LastTime = OFF;

            internal float InputActivationDelay
            {
                get { return this._delay; }
                // Zero or negative values fall back to 30, which is seconds of hold because it is
                // compared against differences of Time.time.
                set { this._delay = value > 0f ? value : DEFAULT_ACTIVATION_DELAY; }
            }

            public bool Elapsed()
            {
                // Example: with a delay of 30 and a press at time 5, this becomes true at time 35
                // or later; resetting LastTime to OFF makes it report true only once until the
                // next press.
                var result = this.LastTime > 0f && (Time.time - this.LastTime) >= this.InputActivationDelay;

                if (result)
                {
                    this.LastTime = OFF;
                }

                return result;
            }

            public abstract bool Triggered();

        }

        private class EmptyHandler : InputSource
        {
            public override bool Triggered()
            {
                return false;
            }
        }

        private class TouchHandler : InputSource
        {
            public override bool Triggered()
            {
                // Treat clear button and touch in exactly the same way
                // take into account the delay between the initial touch and button release.
                //
                // This is because the game engine can endlessly generate new touches
                // causing this check to be nullified.  I don't know if this is a
                // bug or expected behaviour....

                if (Input.touchCount > 0)
                {

                    // Only the first touch is watched; its Began phase starts the hold and Ended
                    // or Canceled cancels it.
                    var touch = Input.GetTouch(0);
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            this.LastTime = Time.time;
                            break;

                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            this.LastTime = OFF;
                            break;
                    }
                }

                return this.Elapsed();
            }
        }

        private class MouseHandler : InputSource
        {
            public override bool Triggered()
            {
                if (Input.GetMouseButtonDown(0))
                {
                    this.LastTime = Time.time;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    this.LastTime = OFF;
                }

                return Elapsed();
            }
        }
    }
}
