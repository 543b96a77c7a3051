// Stand-in for the Composite Application Library's event aggregator (Microsoft.Practices.Composite.Events).
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    public abstract class EventBase
    {
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Hands out one instance per event type, so publishers and subscribers meet on it.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof (TEventType), out existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof (TEventType), existing);
                }
                return (TEventType) existing;
            }
        }
    }
}
