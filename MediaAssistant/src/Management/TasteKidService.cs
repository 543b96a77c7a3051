using System;
using System.ComponentModel.Composition;
using MediaAssistant.DAL;

namespace MediaAssistant.Management
{
    [Export]
    public class TasteKidService
    {
        [Import]
        private Lazy<MediaAssistant.Data.LibraryDataSource> DataSource { get; set; }

        /// <summary>
        /// Called before the movie's new star and wish-list state is saved: each movie recommended for
        /// its title (missing ones are created as pending) gains one per state turned on and loses
        /// one per state turned off.
        /// </summary>
        public void UpdateRecommendation(Movie movie)
        {
            var profile = DataSource.Value.SelectedProfile;
            var profileMovie = DatabaseManager.Instance.GetOrCreateProfileMovie(profile, movie);
            var totalRecommendation = (movie.IsStarred ? 1 : 0) - (profileMovie.Star > 0 ? 1 : 0)
                                      + (movie.IsInWishList ? 1 : 0) - (profileMovie.IsInWishList ? 1 : 0);

            foreach (var recommendedMovie in DatabaseManager.Instance.GetRecommendedMovies(movie.Title))
            {
                DatabaseManager.Instance.UpdateRecommendation(recommendedMovie, totalRecommendation, profile);
            }
            DatabaseManager.Instance.UpdateRecommendedMovieTitle(DataSource.Value.ShowDrivesMoviesOnly, profile);
        }
    }
}
