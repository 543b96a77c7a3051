/*
 * Code-behind of the Smart DJ preferences user control. It is non-shared, so each import gets a
 * new instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.SmartDJPreferance
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SmartDJPreferanceView : UserControl, IView
    {
        public SmartDJPreferanceView()
        {
            InitializeComponent();
        }
    }
}
