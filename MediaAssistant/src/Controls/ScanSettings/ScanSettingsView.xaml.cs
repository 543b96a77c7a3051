/*
 * Code-behind of the scan settings user control. It is non-shared, so each new
 * ScanSettingsPresenter gets its own view.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.ScanSettings
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ScanSettingsView : UserControl, IView
    {
        public ScanSettingsView()
        {
            InitializeComponent();
        }
    }
}
