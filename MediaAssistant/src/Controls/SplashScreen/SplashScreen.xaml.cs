/*
 * The splash window; its code only loads the content defined in XAML.
 */
using System.Windows;

namespace MediaAssistant.Controls.SplashScreen
{
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
