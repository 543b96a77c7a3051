/*
 * Code-behind for a WPF user control exported by MEF under its own type; the non-shared policy
 * gives every import a fresh instance instead of one shared view.
 */
using System.ComponentModel.Composition;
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

namespace MediaAssistant.Controls.AlternativeLocation
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AlternativeLocationView : UserControl, IView
    {
        public AlternativeLocationView()
        {
            InitializeComponent();
        }

        #region IView Members

        /// <summary>
        /// Write-only through IView: the value a presenter passes becomes the control's
        /// DataContext, which its XAML bindings read.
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
