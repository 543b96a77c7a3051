using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.MovieMiddleToolBar {
    
    
    /// <summary>
    /// Interaction logic for MovieMiddleToolBarView.xaml
    /// </summary>
    [Export]
    public partial class MovieMiddleToolBarView : UserControl, IView {
        
        public MovieMiddleToolBarView() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Explicit, so that the IView setter goes to the control's own DataContext.
        /// </summary>
        object IView.DataContext {
          set { this.DataContext = value; }
        }
    }
}
