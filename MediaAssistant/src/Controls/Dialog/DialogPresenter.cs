/*
 * Shows any IDialogContentPresenter inside a modal view and returns the button the user chose.
 * ShowDialog sets the title and content and publishes a shell-disabled event before the modal
 * call. It publishes the matching enable event after the call returns, and then returns
 * _dialogResult. The dialog can close in two ways. A dialog button runs ExecuteDialogCommand,
 * which parses the button's parameter into a DialogResult and closes only if the content approves.
 * Closing the window directly goes through ViewClosing, which treats it as Cancel and lets the
 * content veto by cancelling the event. _executingCommand links the two paths so the content is
 * asked only once per close.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using MefBasic;
using MefBasic.Commans;
using Microsoft.Practices.Composite.Events;

namespace MediaAssistant.Controls.Dialog
{
    [Export(typeof (IDialogPresenter))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DialogPresenter : APresenter<IDialogView>, IDialogPresenter
    {
        #region DependencyProperties

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof (string), typeof (DialogPresenter));

        public static readonly DependencyProperty ContentPresenterProperty =
            DependencyProperty.Register("ContentPresenter", typeof (IDialogContentPresenter),
                                       typeof (DialogPresenter));

        public static readonly DependencyProperty DialogButtonVisibilityProperty =
            DependencyProperty.Register("DialogButtonVisibility", typeof (Visibility),
                                       typeof (DialogPresenter), new UIPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty OkButtonCaptionProperty =
            DependencyProperty.Register("OkButtonCaption", typeof(string),
                                       typeof(DialogPresenter), new UIPropertyMetadata("Ok"));

        public static readonly DependencyProperty CancelButtonCaptionProperty =
            DependencyProperty.Register("CancelButtonCaption", typeof(string),
                                       typeof(DialogPresenter), new UIPropertyMetadata("Cancel"));
        #endregion
        private readonly IDialogView _view;
        /// <summary>
        /// Starts as Cancel, so a close that never assigns a result reports Cancel.
        /// </summary>
        private DialogResult _dialogResult = DialogResult.Cancel;
        /// <summary>
        /// True only while ExecuteDialogCommand runs, so the Closing event raised by its own
        /// _view.Close() call is skipped.
        /// </summary>
        private bool _executingCommand;

        [ImportingConstructor]
        public DialogPresenter(IDialogView view)
            : base(view)
        {
            _view = view;

            DialogCommand = new DelegateCommand(ExecuteDialogCommand);
            // Catches every close of the view, including ones the dialog buttons did not start.
            _view.Closing += ViewClosing;
        }

        [Import]
        private IEventAggregator EventAggregator { get; set; }

        public string OkButtonCaption
        {
            get { return (string)GetValue(OkButtonCaptionProperty); }
            set { SetValue(OkButtonCaptionProperty, value); }
        }

        public string CancelButtonCaption
        {
            get { return (string) GetValue(CancelButtonCaptionProperty); }
            set { SetValue(CancelButtonCaptionProperty, value); }
        }

        public void ShowDialog(string title, IDialogContentPresenter contentPresenter, bool showDialogButtons)
        {
            // The two-argument overload leaves this property alone, so callers that skip this
            // overload keep the current value (Visible by default).
            DialogButtonVisibility = showDialogButtons ? Visibility.Visible : Visibility.Collapsed;

            ShowDialog(title, contentPresenter);
        }

        public Visibility DialogButtonVisibility
        {
            get { return (Visibility) GetValue(DialogButtonVisibilityProperty); }
            set { SetValue(DialogButtonVisibilityProperty, value); }
        }

        private void ViewClosing(object sender, CancelEventArgs e)
        {
            // The command path has already asked the content and set _dialogResult, so asking
            // again here would override that choice.
            if (_executingCommand)
                return;

            // A close not started by a button counts as Cancel; if the content refuses, the window
            // stays open.
            if (ContentPresenter.OnClosing(DialogResult.Cancel)) _dialogResult = DialogResult.Cancel;
            else e.Cancel = true;
        }

        public DelegateCommand DialogCommand { get; set; }
        private void ExecuteDialogCommand(object obj)
        {
            _executingCommand = true;
            // The command parameter must be the name of a DialogResult member; for example "Ok"
            // gives DialogResult.Ok. Enum.Parse is case-sensitive here and throws on an unknown
            // name.
            var result = (DialogResult) Enum.Parse(typeof (DialogResult), obj.ToString());

            if (ContentPresenter.OnClosing(result))
            {
                _dialogResult = result;
                // The result is stored before Close so that ShowDialog returns it once the modal
                // call ends.
                _view.Close();
            }

            _executingCommand = false;
        }

        public IDialogContentPresenter ContentPresenter
        {
            get { return (IDialogContentPresenter) GetValue(ContentPresenterProperty); }
            set { SetValue(ContentPresenterProperty, value); }
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public DialogResult ShowDialog(string title, IDialogContentPresenter contentPresenter)
        {
            MediaAssistant.DAL.Helper.Logger.Instance.Write(string.Format("Showing Dialog with title {0} With Presenter {1}", title, contentPresenter));
            Title = title;
            ContentPresenter = contentPresenter;
            // Disables the shell while the modal view is open; the matching enable event below
            // runs after ShowModal returns.
            EventAggregator.GetEvent<BaseEvent<ShellDisabledChangedEventArgs>>()
                .Publish(new ShellDisabledChangedEventArgs {Sender = this, Disabled = true});
            _view.ShowModal();

            EventAggregator.GetEvent<BaseEvent<ShellDisabledChangedEventArgs>>()
                .Publish(new ShellDisabledChangedEventArgs {Sender = this, Disabled = false});
            MediaAssistant.DAL.Helper.Logger.Instance.Write(string.Format("Closing Dialog with title {0} With Presenter {1}. Returning {2}", title, contentPresenter, _dialogResult));
            return _dialogResult;
        }
    }
}
