// Stand-in for the Composite Application Library's regions (Microsoft.Practices.Composite.Regions): a ContentControl
// becomes a region by the attached property RegionManager.RegionName, and activating a view there shows it as content.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegion
    {
        void Activate(object view);
    }

    public interface IRegionManager
    {
        /// <summary>
        /// The indexer throws KeyNotFoundException for a name no control has registered.
        /// </summary>
        IDictionary<string, IRegion> Regions { get; }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof (string), typeof (RegionManager),
                                                new PropertyMetadata(OnRegionNameChanged));

        /// <summary>
        /// Regions named in XAML are kept for the whole application, since the controls cannot reach the manager
        /// instance the container hands out.
        /// </summary>
        private static readonly Dictionary<string, IRegion> NamedRegions = new Dictionary<string, IRegion>();

        public IDictionary<string, IRegion> Regions
        {
            get { return NamedRegions; }
        }

        public static string GetRegionName(DependencyObject element)
        {
            return (string) element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NamedRegions[(string) e.NewValue] = new ContentControlRegion((ContentControl) d);
        }

        private class ContentControlRegion : IRegion
        {
            private readonly ContentControl _host;

            public ContentControlRegion(ContentControl host)
            {
                _host = host;
            }

            public void Activate(object view)
            {
                _host.Content = view;
            }
        }
    }
}
