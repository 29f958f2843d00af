/*
 * Event data for a sent object: the object is fixed at construction and read-only, while the TCP
 * client and port it went through are settable afterwards and stay null until assigned.
 */
using evdaro.Communication.Tcp;
using System;

namespace evdaro.Communication
{
    public class ObjectSentEventArgs : EventArgs
    {
        private readonly object obj;

        private TcpServerClient tcpServerClient;
        private object port;

        public object Object => obj;

        public TcpServerClient TcpServerClient { get => tcpServerClient; set => tcpServerClient = value; }
        public object Port { get => port; set => port = value; }

        public ObjectSentEventArgs(object obj)
        {
            this.obj = obj;
        }
    }
}
