namespace MediaAssistant.Controls.MovieMiddleToolBar {
    
    
    /// <summary>
    /// MovieMiddleToolBarView
    /// </summary>
    [System.ComponentModel.Composition.ExportAttribute()]
    public partial class MovieMiddleToolBarView : System.Windows.Controls.UserControl, MefBasic.IView {
        
        public MovieMiddleToolBarView() {
            InitializeComponent();
        }
        
        object MefBasic.IView.DataContext {
          set { this.DataContext = value; }
        }
    }
}
