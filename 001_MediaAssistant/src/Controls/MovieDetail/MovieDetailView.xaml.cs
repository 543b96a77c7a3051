using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using MefBasic;
using MefBasic.Extensions;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.MessageEvents;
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
