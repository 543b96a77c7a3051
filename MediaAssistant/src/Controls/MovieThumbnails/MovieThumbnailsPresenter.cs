/*
 * Presenter for the movie thumbnails view: MEF constructs it with the view, which goes to the base
 * presenter, then fills the imported library data source, kept as a dependency property.
 */
using System.ComponentModel.Composition;

using MefBasic;

using System.Windows;
using MediaAssistant.Data;

namespace MediaAssistant.Controls.MovieThumbnails {
	[Export]
	public class MovieThumbnailsPresenter : APresenter<MovieThumbnailsView> {
		#region DataSource
		/// <summary>
		/// The default is null until MEF sets the import.
		/// </summary>
		public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
			"DataSource",
			typeof(LibraryDataSource),
			typeof(MovieThumbnailsPresenter),
			new UIPropertyMetadata(null));
		[Import]
		public LibraryDataSource DataSource {
			get {
				return (LibraryDataSource)GetValue(DataSourceProperty);
			}
			set {
				SetValue(DataSourceProperty, value);
			}
		}
		#endregion

		[ImportingConstructor]
		public MovieThumbnailsPresenter(MovieThumbnailsView view)
			: base(view) {			
		}
	}
}
