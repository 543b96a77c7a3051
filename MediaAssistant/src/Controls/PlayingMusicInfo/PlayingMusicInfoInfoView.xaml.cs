using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.PlayingMusicInfo
{
    /// <summary>
    /// Interaction logic for PlayingMusicInfoInfoView.xaml
    /// </summary>
    [GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [Export(typeof (IPlayingMusicInfoView))]
    public partial class PlayingMusicInfoInfoView : UserControl, IPlayingMusicInfoView
    {
        public PlayingMusicInfoInfoView()
        {
            this.InitializeComponent();
        }
    }
}
