using System.ComponentModel.Composition;
using MefBasic;

namespace MediaAssistant.Controls.MovieMiddlePanel
{
    /// <summary>
    /// No creation policy is set, so MEF's default lets importers share one instance.
    /// </summary>
    [Export]
    public class MovieMiddlePanelPresenter : APresenter<IMovieMiddlePanelView>
    {
        [ImportingConstructor]
        public MovieMiddlePanelPresenter(IMovieMiddlePanelView view)
            : base(view)
        {
        }
    }
}
