/*
 * A UserControl exported to MEF as IMusicMiddlePanelView; it has no logic of its own, and the
 * constructor only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.MusicMiddlePanel
{
    /// <summary>
    /// Interaction logic for MusicMiddlePanelView.xaml
    /// </summary>
    [Export(typeof(IMusicMiddlePanelView))]
    public partial class MusicMiddlePanelView : UserControl, IMusicMiddlePanelView
    {
        public MusicMiddlePanelView()
        {
            this.InitializeComponent();
        }
    }
}
