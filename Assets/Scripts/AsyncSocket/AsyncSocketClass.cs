/*
 * Base of every socket: holds the client's id and the events a user subscribes to, and raises
 * each event for the subclass through Connected, Closed, Sent, Received and ErrorOccured.
 */
namespace AsyncSocket
{
    public class AsyncSocketClass
    {
        protected int id;

        public event AsyncSocketConnectEventHandler OnConnet;
        public event AsyncSocketCloseEventHandler OnClose;
        public event AsyncSocketSendEventHandler OnSend;
        public event AsyncSocketReceiveEventHandler OnReceive;
        public event AsyncSocketErrorEventHandler OnError;

        /// <summary>
        /// A subclass may override this to act before or instead of raising OnConnet, but an
        /// override that does not call base.Connected leaves OnConnet subscribers unnotified.
        /// </summary>
        protected virtual void Connected(AsyncSocketConnectionEventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // snapshot, so an unsubscribe from another thread in between cannot cause a
            // NullReferenceException.
            AsyncSocketConnectEventHandler handler = OnConnet;
            // With no subscribers the event is dropped without error.
            if (handler != null)
                handler(this, e);
        }

        protected virtual void Closed(AsyncSocketConnectionEventArgs e)
        {
            // A close is reported with the same event args type as a connect.
            AsyncSocketCloseEventHandler handler = OnClose;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void Sent(AsyncSocketSendEventArgs e)
        {
            AsyncSocketSendEventHandler handler = OnSend;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void Received(AsyncSocketReceiveEventArgs e)
        {
            AsyncSocketReceiveEventHandler handler = OnReceive;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void ErrorOccured(AsyncSocketErrorEventArgs e)
        {
            AsyncSocketErrorEventHandler handler = OnError;
            if (handler != null)
                handler(this, e);
        }
    }
}
