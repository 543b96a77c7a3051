// Stand-in for MefBasic's presenter/view pattern (namespace MefBasic): IView, IPresenter<TView>, APresenter<TView>.
using System.Windows;
using MefBasic.Data;

namespace MefBasic
{
    public interface IView
    {
        object DataContext { set; }
    }

    public interface IPresenter<TView> where TView : IView
    {
    }

    /// <summary>
    /// Keeps its view and makes itself the view's DataContext.
    /// </summary>
    public abstract class APresenter<TView> : DependencyNotifyObject, IPresenter<TView> where TView : IView
    {
        protected APresenter(TView view)
        {
            View = view;
            view.DataContext = this;
        }

        public TView View { get; private set; }

        /// <summary>
        /// Property-changed callback for the presenters' dependency properties; hands the change to DoPropertyChanged.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((APresenter<TView>) d).DoPropertyChanged(e);
        }

        protected virtual void DoPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
