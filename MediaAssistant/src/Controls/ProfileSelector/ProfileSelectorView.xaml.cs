/*
 * Code-behind of the profile selector user control, exported without the non-shared policy the
 * other dialog views use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.ProfileSelector
{
    [Export]
    public partial class ProfileSelectorView : UserControl, IView
    {
        public ProfileSelectorView()
        {
            InitializeComponent();
        }
    }
}
