// Stand-in for MefBasic's CollapsibleContainer (MefBasic.UserControls): a content control hosting a panel's content.
using System.Windows.Controls;

namespace MefBasic.UserControls
{
    public class CollapsibleContainer : ContentControl
    {
    }
}
