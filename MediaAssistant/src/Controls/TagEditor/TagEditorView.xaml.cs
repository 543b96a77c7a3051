/*
 * Code-behind of the tag editor user control. It is non-shared, so each import gets a fresh view.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.TagEditor
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TagEditorView : UserControl, IView
    {
        public TagEditorView()
        {
            InitializeComponent();
        }
    }
}
