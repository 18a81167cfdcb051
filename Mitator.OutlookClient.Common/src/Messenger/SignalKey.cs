/*
 * Key for the Messenger's action dictionary, pairing a signal with a recipient object so that
 * Register, Unregister and recipient-filtered Send match keys by value rather than by instance.
 */
using System.Collections.Generic;

namespace Mitator.OutlookClient.Common.Messenger
{
    public class SignalKey
    {
        public SignalKey(Signal signal, object recipient)
        {
            Recipient = recipient;
            Signal = signal;
        }

        public object Recipient { get; private set; }
        public Signal Signal { get; private set; }

        public override bool Equals(object obj)
        {
            var signalKey = obj as SignalKey;
            // Recipients compare with their own Equals, and two null recipients are equal; the
            // signal compares with ==.
            return signalKey != null &&
                   EqualityComparer<object>.Default.Equals(Recipient, signalKey.Recipient) &&
                   Signal == signalKey.Signal;
        }

        public override int GetHashCode()
        {
            var hashCode = -678493845;
            hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(Recipient);
            hashCode = hashCode * -1521134295 + Signal.GetHashCode();
            return hashCode;
        }
    }
}
