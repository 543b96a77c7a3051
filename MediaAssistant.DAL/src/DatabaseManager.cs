/*
 * Serializes every read and write of the media library's Entity Framework context behind one
 * static lock, and offers a shared instance plus MEF export as entry points. Callers pass in
 * entities they got from earlier calls, and most methods change or query them and then call
 * Context.Save. Because the lock is re-entrant for the owning thread, methods call each other
 * freely, such as GetRecommendedMovies reaching CreateMovie or MarkAsRead reaching
 * GetOrCreateProfileMovie. A cached array of processing movies is refreshed by the title-update
 * methods and served by GetProcessingMovies. Embedded IMDb resources seed the library, one id or
 * one JSON document per line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Objects.DataClasses;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using MediaAssistant.DAL.Constants;
using MediaAssistant.DAL.Helper;
using MefBasic;
using MefBasic.Extensions;
using Newtonsoft.Json.Linq;

namespace MediaAssistant.DAL
{
    [Export]
    public class DatabaseManager
    {
        /// <summary>
        /// Static, so one lock guards every instance of this class, including ones created through
        /// the public constructor, and not just the one returned by Instance.
        /// </summary>
        public static readonly object LockObject = new object();
        private static DatabaseManager _instance;
        /// <summary>
        /// Snapshot of the processing movies, set only by UpdateProcessingMovies, UpdateTitles and
        /// UpdateProcessingTitle; until one of them runs, GetProcessingMovies returns null.
        /// </summary>
        private Movie[] _processingMovies;

        /// <summary>
        /// Each instance owns its own context, so an instance built through this constructor by MEF
        /// and the one from Instance track entities separately.
        /// </summary>
        public DatabaseManager()
        {
            Context = new MediaAssistantSqliteDbEntities();
        }

        /// <summary>
        /// Private setter: the context is fixed for the life of the manager, and all entities
        /// passed back to its methods are expected to belong to it.
        /// </summary>
        public MediaAssistantSqliteDbEntities Context { get; private set; }

        /// <summary>
        /// Double-checked lazy creation: the outer null test skips the lock once the instance
        /// exists, and the inner test stops two threads that both saw null from each building one.
        /// </summary>
        public static DatabaseManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (LockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new DatabaseManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public bool TurnOffSaving
        {
            get { return Context.TurnOffSaving; }
            set { Context.TurnOffSaving = value; }
        }

        /// <summary>
        /// Loads the matches into an array before removing, so the set is not changed while it is
        /// being enumerated.
        /// </summary>
        public void RemoveOldVersionLibraryItems(string type)
        {
            lock (LockObject)
            {
                foreach (var libraryItem in Context.LibraryItems.Where(l => l.Type == type).ToArray())
                {
                    Context.RemoveLibraryItem(libraryItem);
                }
                Context.Save();
            }
        }

        public void LinkOldVersionMusics()
        {
            lock (LockObject)
            {
                foreach (var music in Context.Musics)
                {
                    Context.LinkMusic(music);
                }
                Context.Save();
            }
        }

        /// <summary>
        /// Removal of the four old item types runs before relinking, so LinkOldVersionMusics works
        /// against a library with none of those items left; the nested locks are re-entrant on the
        /// same thread.
        /// </summary>
        public void ConvertOldVersionMusicLibrary()
        {
            lock (LockObject)
            {
                RemoveOldVersionLibraryItems("Genre");
                RemoveOldVersionLibraryItems("Album");
                RemoveOldVersionLibraryItems("Artist");
                RemoveOldVersionLibraryItems("Composer");
                LinkOldVersionMusics();
            }
        }

        public void Delete(AlternativeLocation alternativeLocation)
        {
            lock (LockObject)
            {
                Context.AlternativeLocations.DeleteObject(alternativeLocation);
                Context.Save();
            }
        }

        /// <summary>
        /// Replaces the stored directory list: all rows are deleted and committed first, then each
        /// given directory is added unless a row with the same FullPath is already stored.
        /// </summary>
        public void SaveScannedFolders(IEnumerable<ScannedDirectory> scannedDirectories)
        {
            lock (LockObject)
            {
                foreach (var scannedDirectory in Context.ScannedDirectories.ToArray())
                {
                    Context.ScannedDirectories.DeleteObject(scannedDirectory);
                }

                Context.Save();

                foreach (var scannedDirectory in scannedDirectories)
                {
                    string fullPath = scannedDirectory.FullPath;
                    if (!Context.ScannedDirectories.Any(sd => sd.FullPath == fullPath))
                    {
                        Context.ScannedDirectories.AddObject(scannedDirectory);
                    }
                }

                Context.Save();
            }
        }

        public IEnumerable<ScannedDirectory> GetScanDirectories()
        {
            lock (LockObject)
            {
                return Context.ScannedDirectories.ToArray();
            }
        }

        /// <summary>
        /// Collects movie paths, skipping null or empty ones, every alternative location and every
        /// music path, then removes repeats; a file that is both a movie path and an alternative
        /// location appears once.
        /// </summary>
        public IEnumerable<string> GetImportedFileNames()
        {
            lock (LockObject)
            {
                var list = new List<string>();
                list.AddRange(Context.Movies.Where(m => !string.IsNullOrEmpty(m.FullPath)).Select(m => m.FullPath));
                list.AddRange(Context.AlternativeLocations.Select(l => l.Location));
                list.AddRange(Context.Musics.Select(m => m.FullPath));
                return list.Distinct();
            }
        }

        public void AddMusicFile(string fileName)
        {
            lock (LockObject)
            {
                Context.AddMusicFile(fileName);
                Context.Save();
            }
        }

        public void AddMovieFile(string fileName)
        {
            lock (LockObject)
            {
                Context.AddMovieFile(fileName);
                Context.Save();
            }
        }

        public int GetMusicCount()
        {
            lock (LockObject)
            {
                return Context.Musics.Count();
            }
        }

        public IEnumerable<Music> GetAllMusics()
        {
            lock (LockObject)
            {
                return Context.Musics.ToArray();
            }
        }

        public void CreateFixedLibraryItems()
        {
            lock (LockObject)
            {
                Context.CreateFixedLibraryItems();
                Context.Save();
            }
        }

        /// <summary>
        /// Runs only while the must-watch item holds fewer than 250 movies, so once full, later
        /// calls skip reading the resource.
        /// </summary>
        public void UpdateIMDBMustWatchList()
        {
            lock (LockObject)
            {
                LibraryItem libraryItem = Context.GetOrCreateFixedLibraryItem("IMDbMustWatchList");
                const int top250Count = 250;
                if (libraryItem.Movies.Count < top250Count)
                {
                    string text = ResourceHelper.ReadText("MediaAssistant.DAL.IMDB250.txt");
                    // Splitting on both '\r' and '\n' leaves an empty string between each pair,
                    // for example "a\r\nb" gives "a", "", "b", and the filter drops it to "a",
                    // "b".
                    IEnumerable<string> ids = text.Split("\r\n".ToCharArray()).Where(s => s != string.Empty);
                    var dictionary = GetExistingMovieDictionary();

                    foreach (string imdbId in ids)
                    {
                        Movie movie;
                        if (dictionary.ContainsKey(imdbId))
                        {
                            movie = dictionary[imdbId];
                        }
                        else
                        {
                            // Ids not yet in the library get a Pending placeholder that holds only
                            // the IMDb id, with a zero rating.
                            movie = new Movie
                                        {
                                            Id = Guid.NewGuid().ToString(),
                                            IMDBId = imdbId,
                                            Status = "Pending",
                                            WeightedRating = 0,
                                            CreateDate = DateTime.Now
                                        };

                            Context.Movies.AddObject(movie);
                        }

                        // Linking is keyed on the IMDb id, so a movie already in the list is not
                        // added twice.
                        if (!libraryItem.Movies.Any(m => m.IMDBId == imdbId))
                        {
                            libraryItem.Movies.Add(movie);
                        }
                    }

                    Context.Save();
                }
            }
        }

        /// <summary>
        /// Imports one JSON movie per resource line, skipping lines MediaHelper.HasError rejects
        /// and ids already present, then writes everything in one Save at the end.
        /// </summary>
        public void ImportIMDbMovies(IWaitScreenService waitScreen)
        {
            lock (LockObject)
            {
                string text = ResourceHelper.ReadText("MediaAssistant.DAL.IMDBMovies.txt");
                IEnumerable<string> lines = text.Split("\r\n".ToCharArray()).Where(s => s != string.Empty);

                // The total counts every non-empty line, and AdvanceProgress runs once per line,
                // skipped ones included, so progress ends exactly at the total.
                waitScreen.Show(lines.Count(), 0);
                Application.Current.DoEvents();

                Dictionary<string, Movie> dictionary = GetExistingMovieDictionary();

                // The flag is raised for the whole loop and lowered again before the single Save
                // that commits all added movies.
                Context.TurnOffSaving = true;
                foreach (string line in lines)
                {
                    waitScreen.AdvanceProgress();
                    Application.Current.DoEvents();

                    JObject jsonObject = JObject.Parse(line);

                    if (MediaHelper.HasError(jsonObject))
                        continue;

                    var id = (string)jsonObject.SelectToken("imdbID");
                    if (!dictionary.ContainsKey(id))
                    {
                        // Unlike UpdateIMDBMustWatchList, imported movies start as Done, and their
                        // remaining fields come from UpdateMovie applied to the JSON.
                        var movie = new Movie
                        {
                            Id = Guid.NewGuid().ToString(),
                            Status = "Done",
                            WeightedRating = 0,
                            CreateDate = DateTime.Now
                        };

                        Context.Movies.AddObject(movie);
                        Context.UpdateMovie(movie, jsonObject, false);
                    }
                }

                Context.TurnOffSaving = false;

                Context.Save();
            }
        }

        /// <summary>
        /// ToDictionary throws ArgumentException if two stored movies share an IMDb id, so callers
        /// depend on those ids being unique; movies without an id are left out.
        /// </summary>
        private Dictionary<string, Movie> GetExistingMovieDictionary()
        {
            return Context.Movies.Where(m => string.IsNullOrEmpty(m.IMDBId) == false).
                ToDictionary(m => m.IMDBId, m => m);
        }

        /// <summary>
        /// Returns root items, each set to expanded, and stops scanning once
        /// LibraryItemType.RootItemsCount of them have been found.
        /// </summary>
        public IEnumerable<LibraryItem> GetRootLibraryItems()
        {
            lock (LockObject)
            {
                var list = new List<LibraryItem>();
                int count = 0;
                foreach (var item in Context.LibraryItems)
                {
                    if (LibraryItemType.IsRootItem(item.Type))
                    {
                        item.IsExpanded = true;
                        list.Add(item);
                        count++;
                        if (count == LibraryItemType.RootItemsCount)
                        {
                            break;
                        }
                    }
                }
                return list;
            }
        }

        public IEnumerable<LibraryItem> GetAllPlaylists()
        {
            lock (LockObject)
            {
                // The Last Imported Music item is also of type Playlist, and it is excluded by its
                // Id so only user playlists are listed, sorted by title.
                var playlists =
                    Context.LibraryItems.Where(o => o.Type.Equals("Playlist") && o.Id != "Last Imported Music")
                        .OrderBy(p => p.Title).ToArray();

                return playlists;
            }
        }

        public void UpdateNewMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            lock (LockObject)
            {
                Context.UpdateNewMovieTitle(showDrivesMoviesOnly, selectedProfile);
                Context.Save();
            }
        }

        /// <summary>
        /// The context method takes its arguments as movie then profile, the reverse of this
        /// wrapper's order.
        /// </summary>
        public ProfileMovie GetOrCreateProfileMovie(Profile selectedProfile, Movie movie)
        {
            lock (LockObject)
            {
                ProfileMovie profileMovie = Context.GetOrCreateProfileMovie(movie, selectedProfile);
                Context.Save();
                return profileMovie;
            }
        }

        public void AddFile(string fileName)
        {
            lock (LockObject)
            {
                Context.AddFile(fileName);
                Context.Save();
            }
        }

        /// <summary>
        /// Despite the name, this may create the fixed item, which is why it saves before returning
        /// it.
        /// </summary>
        public LibraryItem GetFixedLibraryItem(string type)
        {
            lock (LockObject)
            {
                LibraryItem libraryItem = Context.GetOrCreateFixedLibraryItem(type);
                Context.Save();
                return libraryItem;
            }
        }

        public LibraryItem GetLastImportedPlaylist()
        {
            lock (LockObject)
            {
                return GetFixedLibraryItem("Last Imported Music");
            }
        }

        public void ClearLastImportedPlaylist()
        {
            lock (LockObject)
            {
                LibraryItem playlist = Context.GetOrCreateFixedLibraryItem("Last Imported Music");
                playlist.Musics.Clear();
                Context.Save();
            }
        }

        /// <summary>
        /// Returns null when no profile is selected; otherwise it returns the existing link or
        /// creates and saves a new one starting at score 1.
        /// </summary>
        public ProfileMusic GetProfileMusic(Music music, Profile selectedProfile)
        {
            lock (LockObject)
            {
                if (selectedProfile==null)
                {
                    return null;
                }
                ProfileMusic profileMusic = music.ProfileMusics.FirstOrDefault(p => p.Profile == selectedProfile);
                if (profileMusic==null)
                {
                    profileMusic = new ProfileMusic()
                                       {
                                           Music = music,
                                           Profile = selectedProfile,
                                           Score = 1,
                                       };
                    Context.ProfileMusics.AddObject(profileMusic);
                    Context.Save();
                }
                return profileMusic;
            }
        }

        public IEnumerable<Movie> UpdateProcessingMovies()
        {
            lock (LockObject)
            {
                _processingMovies = Context.GetProcessingMovies().ToArray();
                return _processingMovies;
            }
        }

        public IEnumerable<Movie> GetProcessingMovies()
        {
            lock (LockObject)
            {
                return _processingMovies;
            }
        }

        public IEnumerable<Movie> GetFailedMovies()
        {
            lock (LockObject)
            {
                return Context.GetFailedMovies().ToArray();
            }
        }

        public IEnumerable<Movie> GetNewMovies(Profile selectedProfile)
        {
            lock (LockObject)
            {
                return Context.GetNewMovies(selectedProfile).ToArray();
            }
        }

        public IEnumerable<Movie> GetWatchedMovies(Profile selectedProfile)
        {
            lock (LockObject)
            {
                return Context.GetWatchedMovies(selectedProfile).ToArray();
            }
        }

        public IEnumerable<Movie> GetWishListMovie(Profile selectedProfile)
        {
            lock (LockObject)
            {
                return Context.GetWishListMovie(selectedProfile).ToArray();
            }
        }

        public IEnumerable<Movie> GetStarMovies(Profile selectedProfile)
        {
            lock (LockObject)
            {
                return Context.GetStarMovies(selectedProfile).ToArray();
            }
        }

        public IEnumerable<Movie> GetRecentlyPlayedMovies(Profile selectedProfile)
        {
            lock (LockObject)
            {
                return Context.GetRecentlyPlayedMovies(selectedProfile).ToArray();
            }
        }

        public IEnumerable<Movie> GetRecommendedMovies(Profile selectedProfile)
        {
            lock (LockObject)
            {
                return Context.GetRecommendedMovies(selectedProfile).ToArray();
            }
        }

        /// <summary>
        /// The Id filter skips tracks already in the playlist, and the Contains check skips the
        /// same object given twice in musics; for example, adding tracks A, B, A to a playlist
        /// holding B adds only A.
        /// </summary>
        public void AddToPlaylist(IEnumerable<Music> musics, LibraryItem playlist)
        {
            lock (LockObject)
            {
                foreach (Music music in musics.Where(m => playlist.Musics.Any(pm => pm.Id == m.Id) == false))
                {
                    if (!playlist.Musics.Contains(music))
                    {
                        playlist.Musics.Add(music);
                    }
                }
                Context.Save();
            }
        }

        /// <summary>
        /// Does nothing when no item has this id or the item is not a Playlist.
        /// </summary>
        public void AddToPlaylist(string playlistId, IEnumerable<Music> musics)
        {
            lock (LockObject)
            {
                LibraryItem playlist = Context.LibraryItems.FirstOrDefault(o => o.Id == playlistId && o.Type=="Playlist");
                if (playlist == null)
                {
                    return;
                }
                AddToPlaylist(musics, playlist);
            }
        }

        public Profile GetProfile(string profileName)
        {
            lock (LockObject)
            {
                return Context.Profiles.FirstOrDefault(p => p.Name==profileName);
            }
        }

        public IEnumerable<Movie> GetAllMovies()
        {
            lock (LockObject)
            {
                return Context.Movies.ToArray();
            }
        }

        public bool IsProfileExists(string profileName)
        {
            lock (LockObject)
            {
                return Context.Profiles.Any(p => string.Compare(p.Name, profileName) == 0);
            }
        }

        public Profile CreateProfile(string profileName)
        {
            lock (LockObject)
            {
                var profile = new Profile()
                                  {
                                      Id = Guid.NewGuid().ToString(),
                                      Name = profileName
                                  };

                Context.Profiles.AddObject(profile);
                Context.Save();

                return profile;
            }
        }

        public LibraryItem CreatePlaylist(string playlistTitle)
        {
            lock (LockObject)
            {
                LibraryItem item = Context.CreateLibraryItem("Playlist", playlistTitle);
                Context.Save();

                return item;
            }
        }

        public IEnumerable<LibraryItem> GetKnownLibraryItems(string type)
        {
            lock (LockObject)
            {
                LibraryItem[] items = Context.LibraryItems.Where(t => t.Type == type && t.Title != "Unknown")
                    .ToArray();

                return items;
            }
        }

        public void UpdateAndLink(Music music)
        {
            lock (LockObject)
            {
                Context.UpdateMusic(music);
                Context.Save();
            }
        }

        public Movie UpdateMovie(Movie movie, JObject jsonObject)
        {
            lock (LockObject)
            {
                Movie updatedMovie = Context.UpdateMovie(movie, jsonObject, true);
                Context.Save();

                return updatedMovie;
            }
        }

        public void UpdateTitles(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            lock (LockObject)
            {
                _processingMovies = Context.UpdateTitles(showDrivesMoviesOnly, selectedProfile).ToArray();
                Context.Save();
            }
        }

        public LibraryItem GetYearLibraryItem(long year)
        {
            lock (LockObject)
            {
                // The year is written with the invariant culture, so 1999 always becomes the title
                // "1999"; no Save is made here.
                return Context.CreateLibraryItem("Year", year.ToString(CultureInfo.InvariantCulture));
            }
        }

        public IEnumerable<string> GetRecommendedMovieTitles(string title)
        {
            lock (LockObject)
            {
                return Context.GetRecommendedMovieTitles(title);
            }
        }

        public bool IsMovieExists(string movieTitle)
        {
            lock (LockObject)
            {
                // Loads all movies and compares titles in memory, ignoring case, so "alien"
                // matches "Alien".
                return GetAllMovies().Any(m => string.Compare(m.Title, movieTitle, true) == 0);
            }
        }

        public void CreateMovie(string movieTitle)
        {
            lock (LockObject)
            {
                Movie movie = new Movie()
                                  {
                                      Id = Guid.NewGuid().ToString(),
                                      Title = movieTitle,
                                      Status = "Pending",
                                      WeightedRating = 0,
                                      CreateDate = DateTime.Now
                                  };

                Context.Movies.AddObject(movie);
                Context.Save();
            }
        }

        /// <summary>
        /// Each missing title is created and saved on its own through CreateMovie, so an exception
        /// partway leaves the earlier titles stored.
        /// </summary>
        public void CreateMoviesNotInRepository(IEnumerable<string> recommendedMovieTitles)
        {
            lock (LockObject)
            {
                foreach (var movieTitle in recommendedMovieTitles)
                {
                    if (!IsMovieExists(movieTitle))
                    {
                        CreateMovie(movieTitle);
                    }
                }
            }
        }

        public void AddMovie(Movie movie)
        {
            lock (LockObject)
            {
                Context.AddMovie(movie);
            }
        }

        public void UpdateProcessingTitle(bool showDrivesMoviesOnly)
        {
            lock (LockObject)
            {
                _processingMovies = Context.UpdateProcessingTitle(showDrivesMoviesOnly).ToArray();
                Context.Save();
            }
        }

        public void UpdateRecommendedMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            lock (LockObject)
            {
                Context.UpdateRecommendedMovieTitle(showDrivesMoviesOnly, selectedProfile);
                Context.Save();
            }
        }

        public void UpdatePosterImage(Movie movie, byte[] bytes)
        {
            lock (LockObject)
            {
                movie.PosterImage = bytes;
                Context.Save();
            }
        }

        /// <summary>
        /// A single child with Index -1 switches the whole set to title order; otherwise children
        /// are sorted by their Index.
        /// </summary>
        public IEnumerable<LibraryItem> GetOrderedChildren(LibraryItem libraryItem)
        {
            lock (LockObject)
            {
                bool titleOrdered = libraryItem.Children.Any(o => o.Index == -1);
                return titleOrdered
                                                               ? libraryItem.Children.OrderBy(o => o.Title)
                                                               : libraryItem.Children.OrderBy(o => o.Index);
            }
        }

        public LibraryItem GetRatedLibraryItem(string rated)
        {
            lock (LockObject)
            {
                LibraryItem ratedLibrary = GetFixedLibraryItem("RatedLibrary");
                // Returns null when the rated library has no child with this exact title.
                return ratedLibrary.Children.FirstOrDefault(o => o.Title==rated);
            }
        }

        /// <summary>
        /// Movies in the Creating status keep it; every other status is overwritten with Pending.
        /// </summary>
        public void MarkAsPending(Movie movie)
        {
            lock (LockObject)
            {
                if (movie.Status!="Creating")
                {
                    movie.Status = "Pending";
                    Context.Save();
                }
            }
        }

        public ProfileMovie GetProfileMovie(Profile profile, Movie movie)
        {
            lock (LockObject)
            {
                return profile.ProfileMovies.FirstOrDefault(pm => pm.MovieId == movie.Id);
            }
        }

        /// <summary>
        /// The isNew argument is stored in the Unread field.
        /// </summary>
        public void UpdateProfile(ProfileMovie profileMovie, int star, bool watched, bool isInWishList, bool isNew)
        {
            lock (LockObject)
            {
                profileMovie.Star = star;
                profileMovie.Watched = watched;
                profileMovie.IsInWishList = isInWishList;
                profileMovie.Unread = isNew;
                Context.Save();
            }
        }

        /// <summary>
        /// GetOrCreateProfileMovie may save once on its own, and the flags are then cleared and
        /// saved a second time.
        /// </summary>
        public void MarkAsRead(Movie selectedMovie, Profile selectedProfile)
        {
            lock (LockObject)
            {
                ProfileMovie profileMovie = GetOrCreateProfileMovie(selectedProfile, selectedMovie);
                profileMovie.Unread = false;
                selectedMovie.IsNew = false;
                Context.Save();
            }
        }

        public IEnumerable<Movie> GetMoviesNotWatched()
        {
            lock (LockObject)
            {
                return GetAllMovies().Where(m => m.Watched == false).ToArray();
            }
        }

        /// <summary>
        /// Titles with no stored movie get a Pending placeholder first, so the final query can
        /// return every recommended title; for example, if A is stored and B is not, B is created
        /// and both are returned.
        /// </summary>
        public IEnumerable<Movie> GetRecommendedMovies(string title)
        {
            lock (LockObject)
            {
                string[] recommendedMovieTitles = GetRecommendedMovieTitles(title).ToArray();
                CreateMoviesNotInRepository(recommendedMovieTitles);

                return Context.Movies.Where(m => recommendedMovieTitles.Contains(m.Title)).ToArray();
            }
        }

        /// <summary>
        /// Fills in a duration only once: tracks that already have TimeText, or a Duration without
        /// a TimeSpan such as Automatic, are left alone.
        /// </summary>
        public void UpdateDuration(Music music, Duration duration)
        {
            lock (LockObject)
            {
                if (music == null)
                    return;

                if (!string.IsNullOrWhiteSpace(music.TimeText) || !duration.HasTimeSpan)
                    return;

                // Time is kept in milliseconds, so 3 minutes 25 seconds becomes 205000.
                music.Time = (decimal)duration.TimeSpan.TotalMilliseconds;
                music.TimeText = ConvertTo.String(duration.TimeSpan);

                Context.Save();
            }
        }

        /// <summary>
        /// With no selected profile, GetProfileMusic returns null and nothing is scored; otherwise,
        /// opening the link may itself create and save it.
        /// </summary>
        public void AdvanceScore(Profile profile, Music music, double increment)
        {
            lock (LockObject)
            {
                ProfileMusic profileMusic = GetProfileMusic(music, profile);
                if (profileMusic == null)
                {
                    return;
                }

                // The shared music score rises only when IsPlayingFirstTime reports true, and the
                // check runs before the profile score changes; for example, an increment of 1
                // takes a first play from music 3 and profile 1 to 4 and 2.
                if (profileMusic.IsPlayingFirstTime())
                {
                    music.Score += (decimal) increment;
                }
                profileMusic.Score += (decimal)increment;

                Context.Save();
            }
        }

        public LibraryItem GetNowPlayingPlaylist()
        {
            lock (LockObject)
            {
                return GetFixedLibraryItem("Now Playing");
            }
        }

        /// <summary>
        /// Compares with Equals against the Now Playing item, which GetFixedLibraryItem creates and
        /// saves if it is missing.
        /// </summary>
        public bool IsNowPlayingMusic(Music music)
        {
            lock (LockObject)
            {
                return GetNowPlayingPlaylist().Musics.Any(m => m.Equals(music));
            }
        }

        /// <summary>
        /// The result is the profile score, or 0 when there is no link, plus the shared music
        /// score; a profile score of 2.5 and a music score of 4 give 6.5.
        /// </summary>
        public double GetScore(Music music, Profile selectedProfile)
        {
            lock (LockObject)
            {
                ProfileMusic profileMusic = music.ProfileMusics.FirstOrDefault(p => p.Profile == selectedProfile);
                double score = 0;
                if (profileMusic != null)
                {
                    score = (double) profileMusic.Score;
                }
                score += (double) music.Score;
                return score;
            }
        }

        public void UpdateRecommendation(Movie recommendedMovie, int totalRecommendation, Profile selectedProfile)
        {
            lock (LockObject)
            {
                ProfileMovie profileMovie = GetOrCreateProfileMovie(selectedProfile, recommendedMovie);
                profileMovie.Recommendation += totalRecommendation;
            }
        }

        public void MarkAsFailed(Movie movie)
        {
            lock (LockObject)
            {
                movie.Status = "Failed";
                Context.Save();
            }
        }

        public void MarkAsScanned(ScannedDirectory scannedDirectory)
        {
            lock (LockObject)
            {
                scannedDirectory.LastScanned = DateTime.Now;
                Context.Save();
            }
        }

        /// <summary>
        /// Precedence is Playing, then NowPlaying for tracks on the Now Playing item, then
        /// NonPlaying.
        /// </summary>
        public void SetMusicStatus(Music music, Music playingMusic)
        {
            lock (LockObject)
            {
                if (music.Equals(playingMusic))
                {
                    music.Status = "Playing";
                }
                else if (IsNowPlayingMusic(music))
                {
                    music.Status = "NowPlaying";
                }
                else
                {
                    music.Status = "NonPlaying";
                }
                Context.Save();
            }
        }

        /// <summary>
        /// Rebuilds the Now Playing item: when exactly one track is selected, the whole result list
        /// is queued instead, so picking one of ten tracks queues all ten.
        /// </summary>
        public void SetNowPlayingPlaylist(IEnumerable<Music> resultMusics, IEnumerable<Music> selectedMusic, Music playingMusic)
        {
            lock (LockObject)
            {
                if (selectedMusic.Count() == 1)
                {
                    selectedMusic = resultMusics;
                }

                LibraryItem nowPlayingPlaylist = GetNowPlayingPlaylist();
                nowPlayingPlaylist.Musics.Clear();
                // Every track in the result list is reset first, so tracks left out of the new
                // queue end up NonPlaying.
                foreach (Music music in resultMusics)
                {
                    music.Status = "NonPlaying";
                }
                foreach (Music music in selectedMusic)
                {
                    // Tracks whose file is missing are left out of the queue and marked Failed.
                    if (File.Exists(music.FullPath))
                    {
                        nowPlayingPlaylist.Musics.Add(music);
                        music.Status = music.Equals(playingMusic) ? "Playing" : "NowPlaying";
                    }
                    else
                    {
                        music.Status = "Failed";
                    }
                }
                Context.Save();
            }
        }

        /// <summary>
        /// The movie's total count always goes up, while the profile count and last-played time
        /// change only if the movie already has a link for this profile.
        /// </summary>
        public void IncrementPlayCount(Movie movie, Profile selectedProfile)
        {
            lock (LockObject)
            {
                movie.PlayCount++;

                ProfileMovie profileMovie = movie.GetProfileMovie(selectedProfile);
                if (profileMovie != null)
                {
                    profileMovie.PlayCount++;
                    profileMovie.LastPlayed = DateTime.Now;
                }
                Context.Save();
            }
        }

        public void MarkAsProcessing(Movie movie)
        {
            lock (LockObject)
            {
                if (movie.Status != "Creating")
                {
                    movie.Status = "Processing";
                    Context.Save();
                }
            }
        }

        public bool HasAlternativeLocation(Movie selectedMovie)
        {
            lock (LockObject)
            {
                return selectedMovie.AlternativeLocations.Count > 0;
            }
        }

        /// <summary>
        /// Library information is rebuilt when any one of genres, stars, directors or writers is
        /// empty; a null movie is ignored.
        /// </summary>
        public void UpdateMovieDetails(Movie movie)
        {
            lock (LockObject)
            {
                if (movie == null)
                    return;

                if (movie.Genres.Count == 0 || movie.Stars.Count == 0 || movie.Directors.Count == 0 ||
                    movie.Writers.Count == 0)
                {
                    movie.UpdateLibraryInformation();
                }
            }
        }

        public int GetMovieCount()
        {
            lock (LockObject)
            {
                return Context.Movies.Count();
            }
        }

        public int GetLibraryItemsCount()
        {
            lock (LockObject)
            {
                return Context.LibraryItems.Count();
            }
        }

        /// <summary>
        /// Swaps paths: the chosen alternative becomes the main path and the old main path takes
        /// its slot in the alternative record. Paths that are not among the alternatives are
        /// ignored.
        /// </summary>
        public void MakeDefaultLocation(Movie movie, string fullPath)
        {
            lock (LockObject)
            {
                AlternativeLocation alternativeLocation = movie.AlternativeLocations.FirstOrDefault(l => l.Location == fullPath);
                if (alternativeLocation == null)
                {
                    return;
                }

                string oldFullPath = movie.FullPath;

                // FileInfo.Length throws FileNotFoundException when the file does not exist, so
                // the chosen location has to exist on disk.
                var fileInfo = new FileInfo(fullPath);
                movie.FullPath = fullPath;
                movie.FileName = fileInfo.Name;
                movie.Size = fileInfo.Length;
                movie.SizeText = Utility.GetFileSize(fileInfo.Length);

                alternativeLocation.Location = oldFullPath;

                Context.Save();
            }

        }

        /// <summary>
        /// Like MakeDefaultLocation, this reads the file's length, so the new file must exist.
        /// </summary>
        public void UpdateMovieLocation(Movie movie, string fileName)
        {
            lock (LockObject)
            {
                var fileInfo = new FileInfo(fileName);
                movie.FullPath = fileName;
                movie.FileName = fileInfo.Name;
                movie.Size = fileInfo.Length;
                movie.SizeText = Utility.GetFileSize(fileInfo.Length);

                Context.Save();
            }
        }

        public LibraryItem GetLibraryItem(string title, string type)
        {
            lock (LockObject)
            {
                return Context.LibraryItems.FirstOrDefault(o => o.Type == type && o.Title == title);
            }
        }

        public void UpdateFailedTitle(bool showDrivesMoviesOnly)
        {
            lock (LockObject)
            {
                Context.UpdateFailedTitle(showDrivesMoviesOnly);
                Context.Save();
            }
        }

        /// <summary>
        /// Size fields are refreshed only when the file still exists, and no Save is made
        /// otherwise.
        /// </summary>
        public void UpdateMovieFileSize(Movie movie)
        {
            lock (LockObject)
            {
                if (File.Exists(movie.FullPath))
                {
                    var fileInfo = new FileInfo(movie.FullPath);
                    movie.Size = fileInfo.Length;
                    movie.SizeText = Utility.GetFileSize(fileInfo.Length);
                    Context.Save();
                }
            }
        }

        public bool IsMusicFileAdded(string fileName)
        {
            lock (LockObject)
            {
                return Context.IsMusicFileAdded(fileName);
            }
        }

        public bool IsMovieFileAdded(string fileName)
        {
            lock (LockObject)
            {
                return Context.IsMovieFullPathAdded(fileName);
            }
        }

        public IEnumerable<Music> GetDeSyncedMusics()
        {
            lock (LockObject)
            {
                return Context.Musics.Where(m => m.TagStatus != "Synced").ToArray();
            }
        }

        public void UpdateFileTag(Music music)
        {
            lock (LockObject)
            {
                Context.UpdateFileTag(music);
            }
        }

        public void UpdateTagAndLink(Music music)
        {
            lock (LockObject)
            {
                Context.UpdateTagAndLink(music);
            }
        }

        /// <summary>
        /// Unlinks after the tag update and before linking again, so the music's links are rebuilt
        /// rather than added on top of the old ones.
        /// </summary>
        public void UpdateFileTagAndLink(Music music)
        {
            lock (LockObject)
            {
                Context.UpdateFileTag(music);
                Context.UnlinkMusic(music);
                Context.LinkMusic(music);
            }
        }

        public IEnumerable<Music> GetMusicWithInvalidData()
        {
            lock (LockObject)
            {
                return Context.Musics.Where(m => m.TagStatus=="InvalidData").ToArray();
            }
        }

        /// <summary>
        /// The database query narrows to the InvalidFile status, and ToArray brings rows into
        /// memory before IsInvalidFile runs, because File.Exists cannot be translated into a store
        /// query.
        /// </summary>
        public IEnumerable<Music> GetMusicWithInvalidFile()
        {
            lock (LockObject)
            {
                return Context.Musics.Where(m => m.TagStatus == "InvalidFile").ToArray()
                    .Where(IsInvalidFile);
            }
        }

        /// <summary>
        /// Keeps only tracks that are still marked InvalidFile, whose file exists, and whose
        /// extension is .mp3 in any letter case.
        /// </summary>
        private static bool IsInvalidFile(Music m)
        {
            string ext = Path.GetExtension(m.FullPath);
            return m.TagStatus == "InvalidFile" && File.Exists(m.FullPath) &&
                   string.Compare(ext, ".mp3", StringComparison.OrdinalIgnoreCase) == 0;
        }

        public IEnumerable<Movie> GetRecentlyAddedMovies(Profile selectedProfile)
        {
            lock (LockObject)
            {
                return Context.GetRecentlyAddedMovies(selectedProfile).ToArray();
            }
        }

        /// <summary>
        /// Each track is unlinked before it is deleted, and all deletions are committed by one
        /// Save.
        /// </summary>
        public void Remove(IEnumerable<Music> musics)
        {
            lock (LockObject)
            {
                foreach (Music music in musics)
                {
                    Context.UnlinkMusic(music);
                    Context.Musics.DeleteObject(music);
                }
                Context.Save();
            }
        }
    }
}
