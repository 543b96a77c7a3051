/*
 * Drives the DatabaseManager calls behind saving a movie's state, playing it and deleting an
 * alternative location. The results are then read back through a new
 * MediaAssistantSqliteDbEntities context, so the asserts see stored rows rather than objects held
 * by the shared manager.
 */
using System;
using System.Linq;
using MediaAssistant.DAL;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// The data layer calls the movie actions end in (LibraryDataSource's commands and AlternativeLocationPresenter).
    /// </summary>
    [Collection("Database")]
    public class MovieActionTests
    {
        private static DatabaseManager Db
        {
            get { return DatabaseManager.Instance; }
        }

        private static Movie AddMovieFile(string name)
        {
            // Each movie gets a fresh folder, so its path is unique and the Single lookup by
            // FullPath finds exactly the row that AddFile made.
            var path = TestMedia.Sparse(TestMedia.NewFolder(), name, 100 * 1024 * 1024);
            Db.AddFile(path);
            return Db.GetAllMovies().Single(m => m.FullPath == path);
        }

        [DbFact]
        public void SavedStateAndPlayCountBelongToTheProfileThatSetThem()
        {
            // The Guid suffix keeps profile names distinct between tests that share one database
            // file.
            var starring = Db.CreateProfile("Starring Profile " + Guid.NewGuid());
            var other = Db.CreateProfile("Other Profile " + Guid.NewGuid());
            var movie = AddMovieFile("Starred Movie.avi");

            // As SaveMovieStateCommand: starred and watched, watched drops the wish list.
            movie.IsInWishList = true;
            movie.IsStarred = true;
            movie.Watched = true;
            // GetOrCreateProfileMovie makes the starring profile's row for this movie, and
            // IsStarred is passed as a star value of 1 or 0.
            Db.UpdateProfile(Db.GetOrCreateProfileMovie(starring, movie), movie.IsStarred ? 1 : 0, movie.Watched,
                             movie.IsInWishList, movie.IsNew);
            // As PlayMovieCommand.
            Db.IncrementPlayCount(movie, starring);

            using (var context = new MediaAssistantSqliteDbEntities())
            {
                var saved = context.ProfileMovies.Single(pm => pm.MovieId == movie.Id);
                Assert.Equal(starring.Id, saved.ProfileId);
                Assert.Equal(1, saved.Star);
                Assert.True(saved.Watched);
                Assert.False(saved.IsInWishList);
                Assert.Equal(1, saved.PlayCount);
                // One IncrementPlayCount call is expected to raise both the profile's count and
                // the movie's own count to 1.
                Assert.Equal(1, context.Movies.Single(m => m.Id == movie.Id).PlayCount);
            }
            Assert.Contains(movie, Db.GetWatchedMovies(starring));
            Assert.DoesNotContain(movie, Db.GetWatchedMovies(other));
            Assert.Null(Db.GetProfileMovie(other, movie));
        }

        [DbFact]
        public void DeletedAlternativeLocationLeavesTheMovieAtItsDefault()
        {
            var movie = AddMovieFile("Moved Movie.avi");
            // A second file with the same name in another folder is expected to be recorded as an
            // alternative location of the first movie, hence the Single below.
            Db.AddFile(TestMedia.Sparse(TestMedia.NewFolder(), "Moved Movie.avi", 100 * 1024 * 1024));

            Db.Delete(movie.AlternativeLocations.Single());

            Assert.False(Db.HasAlternativeLocation(movie));
            using (var context = new MediaAssistantSqliteDbEntities())
            {
                Assert.False(context.AlternativeLocations.Any(l => l.MovieId == movie.Id));
                Assert.True(context.Movies.Any(m => m.FullPath == movie.FullPath));
            }
        }
    }
}
