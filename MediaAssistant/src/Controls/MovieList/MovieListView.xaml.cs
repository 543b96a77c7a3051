/*
 * Code-behind for a WPF user control exported by MEF under its own type; it has no logic beyond
 * loading its XAML and taking a DataContext through IView.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using MediaAssistant.Properties;
using MefBasic;
using MefBasic.Commans;
using MefBasic.Data;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Management;
using Microsoft.Practices.Composite.Events;

using Microsoft.Practices.Composite.Presentation.Events;
using System.ComponentModel.Composition;

namespace MediaAssistant.Controls.MovieList
{
    [Export]
    public partial class MovieListView : UserControl, IView
    {
        public MovieListView()
        {
            InitializeComponent();
        }

        #region IView Members

        /// <summary>
        /// Explicit IView member: the presenter's model set here becomes the control's DataContext
        /// for its bindings.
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
