/*
 * Presenter for the left panel, created by MEF with an injected ILeftPanelView and exported under
 * its concrete type. Its only state is the imported data source, held in a dependency property so
 * WPF bindings on the presenter see each new assignment.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Helper;
using MediaAssistant.Management;
using Microsoft.Practices.Composite.Events;
using MefBasic;
using MefBasic.Commans;
using MefBasic.Data;
using MefBasic.Threading;

namespace MediaAssistant.Controls.LeftPanel
{
    [Export(typeof(LeftPanelPresenter))]
    public class LeftPanelPresenter : APresenter<ILeftPanelView>
    {
        [ImportingConstructor]
        public LeftPanelPresenter(ILeftPanelView view) : base(view)
        {
        }

        /// <summary>
        /// The default is null until MEF fills the property import after construction, so bindings
        /// must cope with an empty source at first.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof (LibraryDataSource), typeof (LeftPanelPresenter),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// The tree and the selection live in the shared data source.
        /// </summary>
        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource) GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
    }
}
