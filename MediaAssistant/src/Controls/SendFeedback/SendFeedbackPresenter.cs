/*
 * Presents the feedback and crash-report form inside the shared dialog and emails what the user
 * enters. SendFeedback and SendException each preset the form (Send caption, stored address, crash
 * banner visibility), show the dialog with this presenter as content, and stop unless the result
 * is Ok. OnClosing, from IDialogContentPresenter, checks the fields for an Ok close. After Ok the
 * body text is assembled from the properties and sent through EMailHelper behind a wait screen,
 * and the address is stored back through RegistryHelper. The export is NonShared, so each resolve
 * gets a new presenter with default field values.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.Controls.WaitScreen;
using MediaAssistant.DAL.Helper;
using MediaAssistant.Helper;
using MefBasic;

namespace MediaAssistant.Controls.SendFeedback
{
    using MessageBox = System.Windows.MessageBox;

    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SendFeedbackPresenter : APresenter<SendFeedbackView>, IDialogContentPresenter
    {
        /// <summary>
        /// Defaults to true, so the address checks in OnClosing apply unless the user turns contact
        /// off.
        /// </summary>
        public static readonly DependencyProperty AllowContactProperty = DependencyProperty.Register("AllowContact",
                                                                                                     typeof (bool),
                                                                                                     typeof (
                                                                                                         SendFeedbackPresenter
                                                                                                         ),
                                                                                                     new UIPropertyMetadata
                                                                                                         (true));

        /// <summary>
        /// Visible marks crash-report mode; besides showing the banner, it lifts the subject
        /// requirement in OnClosing.
        /// </summary>
        public static readonly DependencyProperty CrashBugMessageVisibilityProperty =
            DependencyProperty.Register("CrashBugMessageVisibility", typeof (Visibility), typeof (SendFeedbackPresenter),
                                        new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// The text fields start empty; the two send methods overwrite FromEmailAddress, and
        /// SendException also fills Subject.
        /// </summary>
        public static readonly DependencyProperty FromEmailAddressProperty = DependencyProperty.Register(
            "FromEmailAddress", typeof (string), typeof (SendFeedbackPresenter), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty SubjectProperty = DependencyProperty.Register("Subject",
                                                                                                typeof (string),
                                                                                                typeof (
                                                                                                    SendFeedbackPresenter
                                                                                                    ),
                                                                                                new UIPropertyMetadata(
                                                                                                    string.Empty));

        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof (string),
                                                                                                typeof (
                                                                                                    SendFeedbackPresenter
                                                                                                    ),
                                                                                                new UIPropertyMetadata(
                                                                                                    string.Empty));

        [ImportingConstructor]
        public SendFeedbackPresenter(SendFeedbackView view)
            : base(view)
        {
        }

        #region IDialogContentPresenter Members

        /// <summary>
        /// Checks run only when the result is Ok, the address checks only when AllowContact is set;
        /// every other close returns true. Failed checks warn the user and return false.
        /// </summary>
        public bool OnClosing(DialogResult dialogResult)
        {
            if (dialogResult == DialogResult.Ok)
            {
                // IsNullOrWhiteSpace also catches an address of only spaces, and it keeps a null
                // address away from Regex.IsMatch, which throws ArgumentNullException on null.
                if (AllowContact && string.IsNullOrWhiteSpace(FromEmailAddress))
                {
                    MessageBox.Show("To contact you, we need your email address. Please enter your email address.",
                                    "Empty Email Address", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                if (AllowContact && !Regex.IsMatch(FromEmailAddress, @"^([\w-\.]+)@((?:[\w]+\.)+)([a-zA-Z]{2,4})$"))
                {
                    MessageBox.Show(
                        "The email address you entered is invalid. Please enter a valid email address.",
                        "Invalid Email Address", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                // A crash report already carries a generated Subject, so an empty one is refused
                // only in plain feedback mode, where the banner is Collapsed.
                if (string.IsNullOrWhiteSpace(Subject) && CrashBugMessageVisibility == Visibility.Collapsed)
                {
                    MessageBox.Show("Please enter the subject of your feedback", "Empty Subject", MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    return false;
                }
            }

            return true;
        }

        #endregion

        public bool AllowContact
        {
            get { return (bool) GetValue(AllowContactProperty); }
            set { SetValue(AllowContactProperty, value); }
        }

        /// <summary>
        /// Logs the exception before asking the user anything, so it is recorded even when the
        /// dialog is cancelled.
        /// </summary>
        public void SendException(Exception exception)
        {
            Logger.Instance.Write(exception);

            // Set before ShowDialog so the banner shows and OnClosing skips the subject check.
            CrashBugMessageVisibility = Visibility.Visible;
            var dialogPresenter = Resolve<IDialogPresenter>();
            dialogPresenter.OkButtonCaption = "Send";
            // The user can edit this Subject in the form; whatever it holds at send time goes out
            // as is, without the prefix SendFeedback adds.
            Subject = string.Format("Exception \"{0}\" at Media Assistant {1}", exception.Message,
                                    SystemHelper.GetVersion());
            // Pre-filled with the last stored address. It is written back once the send is over,
            // even a failed one.
            FromEmailAddress = RegistryHelper.FromEmailAddress;
            // Cancel or any other non-Ok result returns here: nothing is sent and the stored
            // address is not updated.
            if (dialogPresenter.ShowDialog("Send Crash Report", this) != DialogResult.Ok)
                return;

            // Body order: greeting with the exception message and version, the optional contact
            // line, exception details from Logger, then the user's comment.
            var message = string.Format("Media Assistant Team,\r\nException \"{0}\" occurred at Media Assistant {1}\r\n\r\n",
                                        exception.Message, SystemHelper.GetVersion());
            if (AllowContact)
                message += string.Format("Please contact me about this report at {0}\r\n\r\n", FromEmailAddress);

            message += string.Format("Exception details\r\n{0}", Logger.GetExceptionMessage(exception));
            message += string.Format("User's Comment\r\n{0}", Message);


            // The wait screen covers the send, which happens on this thread. If Send throws, the
            // address is still saved and the screen hidden before the error goes on.
            Resolve<WaitScreenPresenter>().Show();
            try
            {
                EMailHelper.Send(FromEmailAddress, Subject, message);
            }
            finally
            {
                RegistryHelper.FromEmailAddress = FromEmailAddress;
                Resolve<WaitScreenPresenter>().Hide();
            }
        }

        /// <summary>
        /// Resetting the banner to Collapsed puts OnClosing back into feedback mode, where a
        /// subject is required.
        /// </summary>
        public void SendFeedback()
        {
            var dialogPresenter = Resolve<IDialogPresenter>();
            dialogPresenter.OkButtonCaption = "Send";
            // Reloaded from RegistryHelper on every call, replacing whatever address this instance
            // held.
            FromEmailAddress = RegistryHelper.FromEmailAddress;
            CrashBugMessageVisibility = Visibility.Collapsed;
            if (dialogPresenter.ShowDialog("Send Feedback", this) != DialogResult.Ok)
                return;

            // Unlike the crash report, this body has no exception section; the contact line
            // appears only if AllowContact is still set when the dialog closes.
            var message = string.Format("Media Assistant Team, Feedback message for Media Assistant {0}\r\n\r\n",
                                        SystemHelper.GetVersion());
            if (AllowContact)
                message += string.Format("Please contact me about this report at {0}\r\n\r\n", FromEmailAddress);

            message += string.Format("User's Comment\r\n{0}", Message);
            // With version V and a user subject of "Playlist order", the mail subject becomes
            // "Feedback for Media Assistant V - Playlist order".
            var subject = string.Format("Feedback for Media Assistant {0} - {1}", SystemHelper.GetVersion(), Subject);

            Resolve<WaitScreenPresenter>().Show();
            try
            {
                EMailHelper.Send(FromEmailAddress, subject, message);
            }
            finally
            {
                RegistryHelper.FromEmailAddress = FromEmailAddress;
                Resolve<WaitScreenPresenter>().Hide();
            }
        }

        public Visibility CrashBugMessageVisibility
        {
            get { return (Visibility) GetValue(CrashBugMessageVisibilityProperty); }
            set { SetValue(CrashBugMessageVisibilityProperty, value); }
        }

        public string FromEmailAddress
        {
            get { return (string) GetValue(FromEmailAddressProperty); }
            set { SetValue(FromEmailAddressProperty, value); }
        }

        public string Subject
        {
            get { return (string) GetValue(SubjectProperty); }
            set { SetValue(SubjectProperty, value); }
        }

        public string Message
        {
            get { return (string) GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
    }
}
