using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using MefBasic;
using MefBasic.Extensions;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using Microsoft.Practices.Composite.Presentation.Events;

namespace MediaAssistant.Controls.MovieDetail
{
    /// <summary>
    /// Interaction logic for MovieDetailView.xaml
    /// </summary>
    [Export]
    public partial class MovieDetailView : UserControl, IView
    {
        public MovieDetailView()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// A movie read from the store gets its genre and people lists here, when it is shown.
        /// </summary>
        private void HandleMovieChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DatabaseManager.Instance.UpdateMovieDetails(e.NewValue as Movie);
        }

        private void HandleYearClick(object sender, RoutedEventArgs e)
        {
            var dataSource = (LibraryDataSource)DataContext;
            dataSource.SelectYear(dataSource.SelectedMovie.Year.Value);
        }

        #region IView Members

        /// <summary>
        /// Explicit IView member: the data context a presenter sets through the interface becomes
        /// this control's DataContext and feeds its bindings.
        /// </summary>
        object IView.DataContext
        {
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
