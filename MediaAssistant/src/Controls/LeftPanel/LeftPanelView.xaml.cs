using System.ComponentModel.Composition;
using System.Windows;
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

		/// <summary>
		/// Opening or closing an item changes the listed tree, so the list is made again.
		/// </summary>
		private void HandleExpandClick(object sender, RoutedEventArgs e) {
			((LeftPanelPresenter)DataContext).DataSource.RefreshOrderedLibraryItems();
		}
	}
}
