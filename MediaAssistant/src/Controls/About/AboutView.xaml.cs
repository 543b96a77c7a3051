/*
 * WPF user control that MEF exports as a new, non-shared instance per import; callers hand it its
 * binding data context through IView.
 */
namespace MediaAssistant.Controls.About {
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using MefBasic;

    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AboutView : UserControl, IView {
        public AboutView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Set-only explicit implementation, reachable just through an IView reference; it forwards
        /// the value to the control's own WPF DataContext.
        /// </summary>
        object IView.DataContext {
            set { this.DataContext = value; }
        }
    }
}
