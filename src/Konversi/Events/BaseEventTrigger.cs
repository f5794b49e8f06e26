/*
 * Lets a two-argument UnityEvent be fired from an untyped array by casting args[0] and args[1] to
 * its argument types.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Konversi.Events {
    [System.Serializable]
    public class BaseEventTrigger<A1, A2> : UnityEvent<A1, A2>, IEventTrigger {

        void IEventTrigger.Trigger(object[] args) {
            this.Invoke((A1)args[0], (A2)args[1]);
        }
    }
}
