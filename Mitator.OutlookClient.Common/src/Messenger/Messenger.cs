using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Mitator.OutlookClient.Common.Messenger
{
    public class Messenger
    {
        #region CONSTRUCTORS

        private Messenger()
        {
        }

        #endregion

        #region PRIVATE MEMBERS

        private static Messenger _instance;
        private static readonly object _instanceLock = new object();

        #endregion

        /// <summary>
        /// Static, so registrations are shared process-wide regardless of the instance; one action
        /// per signal and recipient pair.
        /// </summary>
        private static readonly ConcurrentDictionary<SignalKey, object> _registeredActions =
           new ConcurrentDictionary<SignalKey, object>();

        #region PUBLIC ACCESSORS

        /// <summary>
        /// Gibt die Instanz der Singleton Klasse zurück
        /// </summary>
        public static Messenger Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new Messenger();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Meldet eine Action bei einem bestimmten Signal und eines bestimmten Absenders
        /// </summary>
        /// <param name="signal">Das zu registrierende Signal</param>
        /// <param name="recipient">Der Absender</param>
        /// <param name="action">Die aufzurufende Action</param>
        public void Register(Signal signal, object recipient, object action)
        {
            RegisterAction(new SignalKey(signal, recipient), action);
        }

        /// <summary>
        /// Versendet ein Signal ohne definierten Absender oder zusätzlichen Parameter.
        /// </summary>
        /// <param name="signal">Das zu versendende Signal.</param>
        public void Send(Signal signal)
        {
            Send(signal, null, null);
        }

        /// <summary>
        /// Versendet ein Signal von einem bestimmten Absender aus, ohne zusätzliche Parameter
        /// </summary>
        /// <param name="signal">Das zu versendende Signal</param>
        /// <param name="recipient">Der Absender</param>
        public void Send(Signal signal, object recipient)
        {
            Send(signal, recipient, null);
        }

        /// <summary>
        /// Versendet ein Signal von einem bestimmten Absender aus, ggf. mit Parametern.
        /// </summary>
        /// <param name="signal">Das zu versendende Signal</param>
        /// <param name="recipient">Der Absender</param>
        /// <param name="parameters">Liste mit zu versendenden Parametern.</param>
        public void Send(Signal signal, object recipient, object[] parameters)
        {
            // A null recipient matches every registration for the signal, so Send(signal) reaches
            // all recipients.
            Func<SignalKey, bool> whereSignalRecipientFuncExpression =
                key => key.Signal.Equals(signal) && Equals(key.Recipient, recipient);

            Func<SignalKey, bool> whereSignalFuncExpression = key => key.Signal.Equals(signal);

            Func<SignalKey, bool> whereFuncExpression = recipient != null
                ? whereSignalRecipientFuncExpression
                : whereSignalFuncExpression;

            // Without parameters only plain Action entries run; with parameters only
            // Action<object[]> entries run, and others are skipped without notice.
            if (parameters == null)
            {
                foreach (var action in _registeredActions.Where(key => whereFuncExpression(key.Key))
                    .Select(item => item.Value).OfType<Action>())
                {
                    action.Invoke();
                }
            }
            else
            {
                foreach (var action in _registeredActions.Where(key => whereFuncExpression(key.Key))
                    .Select(item => item.Value).OfType<Action<object[]>>())
                {
                    action.Invoke(parameters);
                }
            }
        }

        /// <summary>
        /// Entfernt die Subscription einer Action auf ein Signal.
        /// </summary>
        /// <param name="signal">des zu entfernenden Signals</param>
        /// <param name="recipient">Der Sender.</param>
        public void Unregister(Signal signal, object recipient)
        {
            var key = new SignalKey(signal, recipient);
            _registeredActions.TryRemove(key, out _);
        }

        private void RegisterAction(SignalKey key, object action)
        {
            // A second registration for the same key is ignored and the first action stays.
            _registeredActions.TryAdd(key, action);
        }

        #endregion
    }
}
