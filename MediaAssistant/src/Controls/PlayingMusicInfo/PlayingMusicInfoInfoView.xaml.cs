/*
 * A UserControl exported as IPlayingMusicInfoView; it holds no logic of its own, and the
 * constructor only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.PlayingMusicInfo
{
    /// <summary>
    /// Interaction logic for PlayingMusicInfoInfoView.xaml
    /// </summary>
    [Export(typeof (IPlayingMusicInfoView))]
    public partial class PlayingMusicInfoInfoView : UserControl, IPlayingMusicInfoView
    {
        public PlayingMusicInfoInfoView()
        {
            this.InitializeComponent();
        }
    }
}
