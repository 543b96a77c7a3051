/*
 * Event arguments that carry a sender and a LibraryItem through the BaseEventArgs base.
 */
using MefBasic.Commans;
using MediaAssistant.DAL;

namespace MediaAssistant.EventArguments
{
    public class PerformSelectedItemActionEventArgs : BaseEventArgs<LibraryItem>
    {
        public PerformSelectedItemActionEventArgs(object sender, LibraryItem data)
            : base(sender, data)
        {
        }
    }
}
