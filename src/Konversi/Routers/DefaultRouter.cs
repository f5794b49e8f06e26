/*
 * Unprefixed router that exposes socket-level errors through its own onError trigger, in addition
 * to the onTechError trigger the base class already wires, so both fire for each error.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Konversi.Routers {
    public class DefaultRouter : AbstractNamespaceRouter {

        public KonversiTechErrorTrigger onError;

        public DefaultRouter() : base(string.Empty) {
            this.onError = new KonversiTechErrorTrigger();
        }

        internal override void SetupRouter(AbstractConnection connection) {
            base.SetupRouter(connection);

            this.OnTechError(this.createErrorCallback(this.onError));
        }
    }
}
