/*
 * Code-behind for the add-movie view, exported to MEF as NonShared so each import gets a new view;
 * the write-only IView.DataContext passes its value to the element's own DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MefBasic;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MediaAssistant.Controls.AddMovie
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AddMovieView : IView
    {
        public AddMovieView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
