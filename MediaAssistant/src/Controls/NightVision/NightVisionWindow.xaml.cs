/*
 * Shows a window whose region of WholeWidth by WholeHeight follows the mouse, with a NightOpacity
 * level changed from the keyboard. All five values are dependency properties, and the window is
 * its own DataContext so bindings can read them. Mouse moves set X and Y, and key presses change
 * NightOpacity or close the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace MediaAssistant.Controls.NightVision
{
	[Export]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    /// <summary>
    /// NightVisionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NightVisionWindow : Window
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(NightVisionWindow), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(NightVisionWindow), new UIPropertyMetadata(0.0));
        /// <summary>
        /// The default of 0.9 starts inside the 0 to 1 range that KeyDownHandler keeps.
        /// </summary>
        public static readonly DependencyProperty NightOpacityProperty = DependencyProperty.Register("NightOpacity", typeof(double), typeof(NightVisionWindow), new UIPropertyMetadata(0.9));
        public static readonly DependencyProperty WholeHeightProperty = DependencyProperty.Register("WholeHeight", typeof(double), typeof(NightVisionWindow), new UIPropertyMetadata(80.0));
        public static readonly DependencyProperty WholeWidthProperty = DependencyProperty.Register("WholeWidth", typeof(double), typeof(NightVisionWindow), new UIPropertyMetadata(200.0));

        public NightVisionWindow()
        {
            InitializeComponent();

            // Bindings with no explicit source resolve against this window's X, Y, NightOpacity,
            // WholeWidth and WholeHeight.
            this.DataContext = this;
        }

        private void WindowMouseMove(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(this);
            // Centres the region on the pointer, clamped only at the top-left edge: with the
            // default 200 by 80 and the pointer at (50, 300), X = max(50 - 100, 0) = 0 and Y =
            // max(300 - 40, 0) = 260.
            X = Math.Max(point.X - WholeWidth / 2, 0);
            Y = Math.Max(point.Y - WholeHeight / 2, 0);
            // Activating the window on pointer movement lets it receive the keyboard input that
            // KeyDownHandler handles.
            if (!IsActive)
                Activate();
        }
        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }
        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public double NightOpacity
        {
            get { return (double)GetValue(NightOpacityProperty); }
            set { SetValue(NightOpacityProperty, value); }
        }

        public double WholeHeight
        {
            get { return (double)GetValue(WholeHeightProperty); }
            set { SetValue(WholeHeightProperty, value); }
        }

        public double WholeWidth
        {
            get { return (double)GetValue(WholeWidthProperty); }
            set { SetValue(WholeWidthProperty, value); }
        }

        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            // Escape closes the window, and Left or Right move opacity by 0.05 within 0 to 1. Two
            // presses of Right from 0.9 reach the cap of 1. Other keys are ignored.
            if (e.Key == Key.Escape)
                Close();
            else if (e.Key == Key.Left)
                NightOpacity = Math.Max(0, NightOpacity - 0.05);
            else if (e.Key == Key.Right)
                NightOpacity = Math.Min(1, NightOpacity + 0.05);
        }
    }
}
