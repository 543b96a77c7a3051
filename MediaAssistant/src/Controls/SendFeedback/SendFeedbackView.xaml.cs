/*
 * A UserControl exported under its own type with NonShared creation, so each import gets a new
 * instance that only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.SendFeedback
{
    /// <summary>
    /// Interaction logic for SendFeedbackView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class SendFeedbackView : UserControl, IView
    {
        public SendFeedbackView()
        {
            InitializeComponent();
        }
    }
}
