using System.ComponentModel.Composition;
using MefBasic;
namespace MediaAssistant.Controls.LeftPanel {
	[Export(typeof(ILeftPanelView))]
	public partial class LeftPanelView : ILeftPanelView, IView {
		public LeftPanelView() {
			InitializeComponent();
		}

		/// <summary>
		/// Lets the presenter set the binding context through IView.
		/// </summary>
		object IView.DataContext {
			set {
				this.DataContext = value;
			}
		}
	}
}
