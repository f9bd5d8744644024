namespace PBClient
{
    /// <summary>
    /// A server event as the table UI receives it: the UI event name and its typed bean.
    /// </summary>
    public interface IBaseUpdateEvent
    {
        string EventName { get; }
        object Data { get; }
    }

    public class BaseUpdateEvent : IBaseUpdateEvent
    {
        public BaseUpdateEvent(string eventName, object data)
        {
            EventName = eventName;
            Data = data;
        }

        public string EventName { get; }
        public object Data { get; }
    }

    /// <summary>
    /// The table's sink for decoded server events.
    /// </summary>
    public interface IUiEventHandler
    {
        void HandleEvent(IBaseUpdateEvent updateEvent);
    }
}
