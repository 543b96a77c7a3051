/*
 * Code-behind of the playlist selector user control. It is non-shared, so each import gets its own
 * instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.PlaylistSelector
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PlaylistSelectorView : UserControl, IView
    {
        public PlaylistSelectorView()
        {
            InitializeComponent();
        }
    }
}
