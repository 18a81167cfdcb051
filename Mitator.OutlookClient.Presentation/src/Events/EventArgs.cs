/*
 * Generic event argument carrying a single value, set once at construction.
 */
namespace Mitator.OutlookClient.Presentation.Events
{
    public class EventArgs<T> : System.EventArgs
    {
        public T Value { get; private set; }

        public EventArgs(T val)
        {
            Value = val;
        }
    }
}
