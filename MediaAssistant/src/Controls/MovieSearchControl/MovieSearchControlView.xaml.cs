/*
 * Exported view that receives its data context through IView and stores it in its own DataContext.
 */
using System.ComponentModel.Composition;
using MefBasic;
namespace MediaAssistant.Controls.MovieSearchControl {
	[Export]
	public partial class MovieSearchControlView : IView {
		public MovieSearchControlView() {
			InitializeComponent();
		}

		object IView.DataContext {
			set {
				this.DataContext = value;
			}
		}
	}
}
