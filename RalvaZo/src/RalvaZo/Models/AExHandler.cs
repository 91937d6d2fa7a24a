/*
 * Publishes exceptions to subscribers of one event, and clears every subscriber when disposed.
 */
using System;
using RalvaZo.Models.Data;

namespace RalvaZo.Models
{
    public class AExHandler : ADisposable
    {
        public event Action<Exception> ExceptionCaught;

        public void SendException(Exception ex)
        {
            ExceptionCaught?.Invoke(ex);
        }

        public bool Try(Action action)
        {
            // Passes the subscriber list as it stands at this call, so handlers added later are
            // not included.
            return Ex.Try(action, ExceptionCaught);
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            ExceptionCaught = null;
        }
    }
}
