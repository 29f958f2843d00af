/*
 * Wraps one ICommunication in Port for derived classes; the settings constructor builds a
 * Communication, the parameterless one leaves Port null, and Dispose disposes Port only when set.
 */
using evdaro.Wpf;
using System;

namespace evdaro.Communication
{
    public abstract class ExtendedCommunication : NotifyPropertyChanged, IDisposable
    {
        public ICommunication Port { get; set; }

        protected ExtendedCommunication()
        {
        }

        protected ExtendedCommunication(CommunicationSettings settings)
        {
            Port = new global::evdaro.Communication.Communication(settings);
        }

        public void Dispose()
        {
            Port?.Dispose();
        }
    }
}
