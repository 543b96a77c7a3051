/*
 * Code-behind for a UserControl exported as IMusicListView: it exposes the grid's selected rows as
 * Music items, scrolls a given Music into view, and passes row double-clicks to the
 * MusicListPresenter set as its DataContext.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using MediaAssistant.DAL;
using MefBasic;

namespace MediaAssistant.Controls.MusicList
{
    /// <summary>
    /// Interaction logic for MusicListView.xaml
    /// </summary>
    [Export(typeof (IMusicListView))]
    public partial class MusicListView : UserControl, IMusicListView
    {
        public MusicListView()
        {
            this.InitializeComponent();
        }

        public IEnumerable<Music> GetSelectedMusics()
        {
            // Cast is deferred, so the result reflects the selection at enumeration time, and it
            // throws if a selected item is not a Music.
            return Grid.SelectedItems.Cast<Music>();
        }

        public void ScrollIntoView(Music music)
        {
            // A null music is skipped, so callers may pass no selection.
            if (music != null)
                Grid.ScrollIntoView(music);
        }

        private void HandleMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as System.Windows.FrameworkElement;
            // Clicks on elements not bound to a Music are ignored; the grid's selected item, not
            // the clicked element, goes to the presenter.
            if (originalSource != null && originalSource.DataContext is Music)
            {
                var selectedItem = Grid.SelectedItem as Music;
                if (selectedItem != null)
                    ((MusicListPresenter) this.DataContext).OnItemDoubleClicked(selectedItem);
            }
        }
    }
}
