using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using MediaAssistant.Data;
using MefBasic;
using Microsoft.Practices.Composite.Events;

namespace MediaAssistant.Controls.MovieActionToolBar
{
    /// <summary>
    /// Interaction logic for MovieActionToolBarView.xaml
    /// </summary>
    [Export]
    public partial class MovieActionToolBarView : System.Windows.Controls.UserControl, IView
    {
        public MovieActionToolBarView()
        {
            // Must run first: it loads the XAML layout and creates starButton.
            InitializeComponent();
        }


        /// <summary>
        /// The toolbar binds to the shared data source: the selected movie and its commands.
        /// </summary>
        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource)DataContext; }
            set { DataContext = value; }
        }

        #region IView Members

        /// <summary>
        /// Explicit IView member with only a setter; assigning it replaces the control's own
        /// DataContext, so bindings in the loaded layout resolve against this value.
        /// </summary>
        object IView.DataContext
        {
            set { DataContext = value; }
        }

        #endregion
    }
}
