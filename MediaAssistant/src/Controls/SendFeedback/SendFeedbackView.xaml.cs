using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.SendFeedback
{
    /// <summary>
    /// Interaction logic for SendFeedbackView.xaml
    /// </summary>
    [GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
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
