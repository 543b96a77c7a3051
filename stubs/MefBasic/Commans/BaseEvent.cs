// Stand-in for MefBasic's event types (MefBasic.Commans): event arguments with a sender, and the aggregator event
// that carries them.
using System;
using Microsoft.Practices.Composite.Presentation.Events;

namespace MefBasic.Commans
{
    public class BaseEvent<T> : CompositePresentationEvent<T>
    {
    }

    public class BaseEventArgs : EventArgs
    {
        public object Sender { get; set; }
    }

    public class BaseEventArgs<T> : BaseEventArgs
    {
        public BaseEventArgs(object sender, T data)
        {
            Sender = sender;
            Data = data;
        }

        public T Data { get; set; }
    }

    /// <summary>
    /// Published when a dialog or wait screen disables (or enables again) the shell.
    /// </summary>
    public class ShellDisabledChangedEventArgs : BaseEventArgs
    {
        public bool Disabled { get; set; }
    }
}
