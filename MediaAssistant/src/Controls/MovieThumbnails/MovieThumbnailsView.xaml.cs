/*
 * Code-behind for a thumbnail list that, each time its scroll position changes, marks the movies
 * in view plus up to ten past it as visible. Marking goes through Movie.IsVisible, set by a Job
 * started per movie, and movies already marked are skipped on later scrolls.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MefBasic;
using MefBasic.Data;
using MefBasic.Extensions;
using MefBasic.Threading;

namespace MediaAssistant.Controls.MovieThumbnails
{
    using MediaAssistant.DAL;

    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;

    [Export]
    public partial class MovieThumbnailsView : UserControl, IView
    {
        public MovieThumbnailsView()
        {
            InitializeComponent();
        }

        private void HandleScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ShowVisibleItems(sender);
        }

        private void ShowVisibleItems(object sender)
        {
            var scrollViewer = (FrameworkElement)sender;

            // visibleStarted flips at the first unmarked item intersecting the viewport;
            // visibleEnded flips at the first unmarked item after that which does not, and from
            // then on no more intersection tests are made.
            bool visibleStarted = false;
            bool visibleEnded = false;
            
            int countLimit = 0;
            foreach (Movie movie in thumbnailListBox.Items)
            {
                if (movie.IsVisible)
                {
                    continue;
                }
                var child = (FrameworkElement)thumbnailListBox.ItemContainerGenerator.ContainerFromItem(movie);

                if (!visibleEnded && IsFullyOrPartiallyVisible(child, scrollViewer))
                {
                    visibleStarted = true;
                }
                else
                {
                    if (visibleStarted)
                    {
                        visibleEnded = true;
                    }
                }

                // Worked case: with items 1-20 unmarked and 3-5 in view, 1 and 2 are passed over,
                // 3-5 are marked, 6-15 are the ten marked past the view, and 16 stops the loop.
                if (visibleStarted)
                {
                    if (visibleEnded)
                    {
                        // Make sure only 10 elements are kept new
                        if (++countLimit > 10)
                        {
                            break;
                        }
                    }

                    var job = new Job(MakeVisible);
                    job.Store.Add(movie);
                    job.Start();
                }
            }
        }

        private static void MakeVisible(Job obj)
        {
            obj.Store.GetObject<Movie>().IsVisible = true;
        }

        protected bool IsFullyOrPartiallyVisible(FrameworkElement child, FrameworkElement scrollViewer)
        {
            // Maps the child's own bounds into the scroll viewer's coordinates and tests them
            // against the viewer's rectangle at the origin, so partial overlap counts as visible.
            GeneralTransform childTransform = child.TransformToAncestor(scrollViewer);
            Rect childRect = childTransform.TransformBounds(new Rect(new Point(0, 0), child.RenderSize));

            var scrollViewerRect = new Rect(new Point(0, 0), scrollViewer.RenderSize);
            return scrollViewerRect.IntersectsWith(childRect);
        }


        #region IView Members

        object IView.DataContext
        {
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
