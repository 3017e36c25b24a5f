using System.Collections.Generic;
using Server.Data;

namespace Server
{
    public class System
    {
        public static System inst = new System();
        public static Friends friends = new Friends();

        public User currentUser;
        public List<CashItem> cashItems = new List<CashItem>();

        Queue<KeyValuePair<Event, object>> mEvents = new Queue<KeyValuePair<Event, object>>();

        // Called from Parse continuations on other threads, so the event waits here until ServerManager hands it
        // on, on the main thread.
        public void broadcast(Event e, object data = null)
        {
            lock (mEvents)
            {
                mEvents.Enqueue(new KeyValuePair<Event, object>(e, data));
            }
        }

        public bool poll(out Event e, out object data)
        {
            lock (mEvents)
            {
                bool any = mEvents.Count > 0;
                KeyValuePair<Event, object> next = any ? mEvents.Dequeue() : default(KeyValuePair<Event, object>);
                e = next.Key;
                data = next.Value;
                return any;
            }
        }
    }
}
