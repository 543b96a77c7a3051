/*
 * Code-behind for the movie middle panel, exported under IMovieMiddlePanelView with no creation
 * policy set; it loads its XAML and forwards the write-only IView.DataContext to the element's own
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MefBasic;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MediaAssistant.Controls.MovieMiddlePanel
{
    [Export(typeof (IMovieMiddlePanelView))]
    public partial class MovieMiddlePanelView : IMovieMiddlePanelView, IView
    {
        public MovieMiddlePanelView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
