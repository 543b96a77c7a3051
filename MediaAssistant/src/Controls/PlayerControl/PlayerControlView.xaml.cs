/*
 * Code-behind for the player control view, exported to MEF as IPlayerControlView. It opens the
 * shuffle menu when a tool button is clicked, and takes its data context through the IView
 * interface.
 */
namespace MediaAssistant.Controls.PlayerControl
{
    #region Using Directives

    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using MefBasic;

    #endregion

    /// <summary>
    /// Interaction logic for PlayerControlView.xaml
    /// </summary>
    [Export(typeof(IPlayerControlView))]
    public partial class PlayerControlView : UserControl, IPlayerControlView
    {
        public PlayerControlView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Anchors ShuffleMenu to the clicked button before opening it, so the menu appears at that
        /// button.
        /// </summary>
        private void HandleToolButtonClicked(object sender, RoutedEventArgs e)
        {
            ShuffleMenu.PlacementTarget = (UIElement)sender;
            ShuffleMenu.IsOpen = true;
        }

        object IView.DataContext
        {
            set { this.DataContext = value; }
        }
    }
}
