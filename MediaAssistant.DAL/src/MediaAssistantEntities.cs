/*
 * Extends the entity context with the operations the rest of the application calls: importing
 * music and movie files, reading and writing their tags, merging online movie data, and sorting
 * items into a tree of library items. Fixed library nodes are looked up by Id and created on
 * demand by GetOrCreateFixedLibraryItem. Other nodes hang below them as children, matched by title
 * without regard to case. Most changes pass through Save, which does nothing while TurnOffSaving
 * is true, so callers can batch changes and commit them by setting it back to false. Static
 * methods check the local SQL Server Compact file at start-up, then replace it or run an update
 * script.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using MediaAssistant.DAL.Constants;
using MediaAssistant.DAL.Helper;
using Newtonsoft.Json.Linq;
using Tags.ASF;
using Tags.ID3;
using System.Linq.Expressions;

namespace MediaAssistant.DAL
{
    public partial class MediaAssistantEntities
    {
        #region Members

        /// <summary>
        /// Format string for the remote recommendation service; {0} receives the escaped movie
        /// title in GetRecommendedMovieTitles.
        /// </summary>
        private const string URL = "http://www.tastekid.com/ask/ws?q={0}&f=YOUR_TASTEKID_USER&k=YOUR_TASTEKID_API_KEY&type=movie&format=JSON";
        /// <summary>
        /// Stored as a recommendation when the service returns no names, so a later lookup for the
        /// same title finds a cached row and doesn't query the service again.
        /// </summary>
        public const string RecommendationNotFound = "Recommendation not found";
        /// <summary>
        /// Library title given to any blank Genre, Artist, Album, Composer or movie field value by
        /// GetTitle, so such items still land in one shared node.
        /// </summary>
        public const string Unknown = "Unknown";
        /// <summary>
        /// Compared with the Version column of the DBUpdate table; when no row holds this value,
        /// UpdateDatabase runs the update script.
        /// </summary>
        private const string CurrentVersion = "1.7";
        private bool _turnOffSaving;


        /// <summary>
        /// Set only when UpdateDatabase finds an existing, supported database file; it stays false
        /// when the embedded database is copied in.
        /// </summary>
        public static bool IsUpdatedVersion { get; private set; }

        /// <summary>
        /// Builds an unsaved Music from the file on disk. Tag fields stay empty and TagStatus stays
        /// "InvalidData" until UpdateTags reads the file.
        /// </summary>
        private static Music CreateMusic(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            var music = new Music
                            {
                                FileName = fileInfo.Name,
                                FullPath = fileName,
                                Size = fileInfo.Length,
                                SizeText = Utility.GetFileSize(fileInfo.Length),
                                Score = 0,
                                Status = Constants.MusicStatus.Pending,
                                TagStatus = "InvalidData",
                            };

            return music;
        }

        /// <summary>
        /// Reads title, album, genre and artist from the file into the entity, choosing the reader
        /// by extension without regard to case. TagStatus becomes "Synced" once the switch
        /// completes, including for extensions that have no reader. If reading throws, TagStatus
        /// keeps its earlier value.
        /// </summary>
        private static void UpdateTags(Music music)
        {
            try
            {
                var filePath = music.FullPath;
                var extension = Path.GetExtension(filePath);
                if (extension == null) { return; }
                switch (extension.ToLower())
                {
                    case ".mp3":
                        ReadMp3FileTags(music, filePath);
                        break;
                    case ".wma":
                        ReadWmaFileTags(music, filePath);
                        break;
                }

                music.TagStatus = "Synced";
            }
            catch (Exception)
            {
                // do not fail because of tags
            }
        }

        /// <summary>
        /// A non-blank title in ContentDescription wins; otherwise the extended "Title" attribute
        /// is used, which may yield null. Artist comes from the album-artist attribute.
        /// </summary>
        private static void ReadWmaFileTags(Music music, string filePath)
        {
            var asfTagInfo = new ASFTagInfo(filePath, true);
            if (!string.IsNullOrWhiteSpace(asfTagInfo.ContentDescription.Title))
            {
                music.Title = asfTagInfo.ContentDescription.Title;
            }
            else
            {
                music.Title = asfTagInfo.ExContentDescription["Title"] as string;
            }
            music.Album = asfTagInfo.ExContentDescription["WM/AlbumTitle"] as string;
            music.Genre = asfTagInfo.ExContentDescription["WM/Genre"] as string;
            music.Artist = asfTagInfo.ExContentDescription["WM/AlbumArtist"] as string;
        }

        /// <summary>
        /// ID3v2 is preferred and is the only source of genre, composer and playing time. ID3v2
        /// Length is taken as milliseconds, so 215000 becomes a TimeSpan of 3 minutes 35 seconds
        /// before ConvertTo.String formats it. With only an ID3v1 tag, just album, artist and title
        /// are set.
        /// </summary>
        private static void ReadMp3FileTags(Music music, string filePath)
        {
            var id3Info = new ID3Info(filePath, true);
            if (id3Info.ID3v2Info.HaveTag)
            {
                music.Album = id3Info.ID3v2Info.GetTextFrame("TALB");
                music.Artist = id3Info.ID3v2Info.GetTextFrame("TPE1");
                music.Genre = id3Info.ID3v2Info.GetTextFrame("TCON");
                music.Composer = id3Info.ID3v2Info.GetTextFrame("TCOM");
                music.Title = id3Info.ID3v2Info.GetTextFrame("TIT2");
                music.Time = id3Info.ID3v2Info.Length;
                music.TimeText = ConvertTo.String(new TimeSpan(0, 0, 0, 0, id3Info.ID3v2Info.Length));
            }
            else if (id3Info.ID3v1Info.HaveTag)
            {
                music.Album = id3Info.ID3v1Info.Album;
                music.Artist = id3Info.ID3v1Info.Artist;
                music.Title = id3Info.ID3v1Info.Title;
            }
        }

        /// <summary>
        /// Re-files the music under its current Genre, Artist, Album and Composer values, then sets
        /// TagStatus to "InvalidFile". UpdateFileTag is the method here that sets it to "Synced"
        /// again.
        /// </summary>
        public void UpdateMusic(Music music)
        {
            UnlinkMusic(music);
            LinkMusic(music);

            music.TagStatus = "InvalidFile";
        }

        /// <summary>
        /// Writes the entity's tag fields back into the file. The extension is taken from FileName,
        /// not FullPath. A missing file, an unknown extension or an exception leaves TagStatus
        /// unchanged.
        /// </summary>
        public void UpdateFileTag(Music music)
        {
            if (File.Exists(music.FullPath))
            {
                try
                {
                    var extension = Path.GetExtension(music.FileName);
                    if (extension == null) { return; }
                    if (extension.ToLower() == ".mp3")
                    {
                        UpdateMp3FileTag(music);
                    }
                    else if (extension.ToLower() == ".wma")
                    {
                        UpdateWmaFileTag(music);
                    }

                    music.TagStatus = "Synced";
                }
                catch (Exception)
                {
                    // do not fail because of tags
                }
            }
        }

        /// <summary>
        /// Writes the title to whichever place held a non-blank title before, mirroring
        /// ReadWmaFileTags. Null fields are written as empty strings, and Save commits the file.
        /// </summary>
        private static void UpdateWmaFileTag(Music music)
        {
            var asfTagInfo = new ASFTagInfo(music.FullPath, true);

            if (!string.IsNullOrWhiteSpace(asfTagInfo.ContentDescription.Title))
            {
                asfTagInfo.ContentDescription.Title = music.Title ?? string.Empty;
            }
            else
            {
                asfTagInfo.ExContentDescription["Title"] = music.Title ?? string.Empty;
            }
            asfTagInfo.ExContentDescription["WM/AlbumTitle"] = music.Album ?? string.Empty;
            asfTagInfo.ExContentDescription["WM/Genre"] = music.Genre ?? string.Empty;
            asfTagInfo.ExContentDescription["WM/AlbumArtist"] = music.Artist ?? string.Empty;

            asfTagInfo.Save();
        }

        /// <summary>
        /// Writes only ID3v2 frames, creating them if needed. Null fields become empty strings, and
        /// no ID3v1 tag is written.
        /// </summary>
        private static void UpdateMp3FileTag(Music music)
        {
            var id3Info = new ID3Info(music.FullPath, true);
            id3Info.ID3v2Info.SetTextFrame("TALB", music.Album ?? string.Empty);
            id3Info.ID3v2Info.SetTextFrame("TPE1", music.Artist ?? string.Empty);
            id3Info.ID3v2Info.SetTextFrame("TCON", music.Genre ?? string.Empty);
            id3Info.ID3v2Info.SetTextFrame("TCOM", music.Composer ?? string.Empty);
            id3Info.ID3v2Info.SetTextFrame("TIT2", music.Title ?? string.Empty);

            id3Info.ID3v2Info.Save();
        }

        /// <summary>
        /// Ensures the fixed library nodes exist, giving them display order indexes 1 to 25, so
        /// "MovieLibrary" gets 1 and "Last Imported Music" gets 25. The last call leaves out the
        /// increment because no item follows it. CreateLibraryItemForType matches by type and
        /// refreshes the Index of an existing node, while CreateLibraryItem matches by type and
        /// title and leaves an existing node as it is.
        /// </summary>
        public void CreateFixedLibraryItems()
        {
            var currentIndex = 1;

            CreateLibraryItem("MovieLibrary", "MovieLibrary", "Movies", currentIndex++);
            CreateLibraryItem("MovieGenreLibrary", "MovieGenreLibrary", "Genres", currentIndex++);
            CreateLibraryItem("ActorLibrary", "ActorLibrary", "Stars", currentIndex++);
            CreateLibraryItem("DirectorLibrary", "DirectorLibrary", "Directors", currentIndex++);
            CreateLibraryItem("WriterLibrary", "WriterLibrary", "Writers", currentIndex++);
            CreateLibraryItem("YearLibrary", "YearLibrary", "Years", currentIndex++);
            CreateLibraryItem("RatedLibrary", "RatedLibrary", "Rated", currentIndex++);
            CreateLibraryItemForType("UnreadMovieLibrary", "UnreadMovieLibrary", "New", currentIndex++);
            CreateLibraryItemForType("StaredMovieLibrary", "StaredMovieLibrary", "Favorit", currentIndex++);
            CreateLibraryItemForType("RecommendedMovieLibrary", "RecommendedMovieLibrary", "Recommended", currentIndex++);
            CreateLibraryItemForType("WatchListLibrary", "WatchListLibrary", "Watched", currentIndex++);
            CreateLibraryItemForType("WishListLibrary", "WishListLibrary", "Wish List", currentIndex++);
            CreateLibraryItemForType("IMDbMustWatchList", "IMDbMustWatchList", "Must Watch", currentIndex++);
            CreateLibraryItemForType("RecentlyAddedMovieLibrary", "RecentlyAddedMovieLibrary", "Recently Added", currentIndex++);
            CreateLibraryItemForType("RecentlyPlayedMovieLibrary", "RecentlyPlayedMovieLibrary", "Recently Played", currentIndex++);
            CreateLibraryItemForType("ProcessingLibrary", "ProcessingLibrary", "Processing", currentIndex++);
            CreateLibraryItemForType("FailedLibrary", "FailedLibrary", "Failed", currentIndex++);

            CreateLibraryItem("MusicLibrary", "MusicLibrary", "Musics", currentIndex++);
            CreateLibraryItem("GenreLibrary", "GenreLibrary", "Genres", currentIndex++);
            CreateLibraryItem("AlbumLibrary", "AlbumLibrary", "Albums", currentIndex++);
            CreateLibraryItem("ArtistLibrary", "ArtistLibrary", "Artists", currentIndex++);
            CreateLibraryItem("ComposerLibrary", "ComposerLibrary", "Composers", currentIndex++);
            CreateLibraryItem("PlayListLibrary", "PlayListLibrary", "Playlists", currentIndex++);
            CreateLibraryItem("Now Playing", "Playlist", "Now Playing", currentIndex++);
            CreateLibraryItem("Last Imported Music", "Playlist", "Last Imported Music", currentIndex);
        }

        /// <summary>
        /// Merges fetched movie data, keyed by its "imdbID" token. If another movie already holds
        /// that id, that one is refreshed and relinked. The incoming movie's file path is merged
        /// into it, the incoming entity is deleted and the existing one is returned. Otherwise the
        /// incoming movie itself is filled and returned.
        /// </summary>
        public Movie UpdateMovie(Movie movie, JObject jsonObject, bool saveAfterUpdate)
        {
            var imdbId = (string)jsonObject.SelectToken("imdbID");
            var existingMovie = Movies.FirstOrDefault(m => m.IMDBId == imdbId);

            Movie actualMovie = movie;

            // The existing entity can be the same object as the incoming movie; the reference
            // check below keeps it from being deleted in that case.
            if (existingMovie != null)
            {
                existingMovie.UpdateMovie(jsonObject);
                UnLinkMovie(existingMovie);
                LinkMovie(existingMovie, jsonObject);

                if (!string.IsNullOrWhiteSpace(movie.FullPath))
                {
                    UpdateExistingMovie(existingMovie, movie);
                }

                if (movie != existingMovie)
                {
                    DeleteMovie(movie);
                }

                existingMovie.Status = Constants.MovieStatus.Done;
                actualMovie = existingMovie;
            }
            else
            {
                UpdateNewMovie(jsonObject, imdbId, movie);
            }

            if (saveAfterUpdate)
            {
                Save();
            }

            return actualMovie;
        }

        /// <summary>
        /// While true, Save writes nothing and changes build up in the context. Setting it to false
        /// saves everything at once.
        /// </summary>
        public bool TurnOffSaving
        {
            get { return _turnOffSaving; }
            set
            {
                _turnOffSaving = value;
                if (value == false)
                {
                    Save();
                }
            }
        }

        public void Save()
        {
            if (!TurnOffSaving)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// PosterImage is cleared when a new IMDb id is assigned.
        /// </summary>
        private void UpdateNewMovie(JObject jsonObject, string imdbId, Movie movie)
        {
            movie.UpdateMovie(jsonObject);
            movie.IMDBId = imdbId;
            movie.PosterImage = null;
            LinkMovie(movie, jsonObject);
            movie.Status = Constants.MovieStatus.Done;
        }

        /// <summary>
        /// A detached movie has nothing to remove. Library links, profile entries and alternative
        /// locations are removed first, so no dependent rows keep pointing at the deleted movie.
        /// </summary>
        private void DeleteMovie(Movie movie)
        {
            if (movie.EntityState == EntityState.Detached)
            {
                return;
            }
            UnLinkMovie(movie);
            foreach (var profileMovie in movie.ProfileMovies.ToArray())
            {
                ProfileMovies.DeleteObject(profileMovie);
            }
            foreach (var alternativeLocation in movie.AlternativeLocations.ToArray())
            {
                AlternativeLocations.DeleteObject(alternativeLocation);
            }
            Movies.DeleteObject(movie);
        }

        /// <summary>
        /// Gives the existing movie the new file's location. If the existing movie has no path it
        /// adopts the file's path, name and size, with size 0 when the file is gone. If it has a
        /// different path that isn't yet recorded, the new path becomes an alternative location.
        /// Index is copied in both cases.
        /// </summary>
        private void UpdateExistingMovie(Movie exisingMovie, Movie movie)
        {
            var fileInfo = new FileInfo(movie.FullPath);
            if (string.IsNullOrWhiteSpace(exisingMovie.FullPath))
            {
                exisingMovie.FullPath = movie.FullPath;
                exisingMovie.FileName = movie.FileName;
                exisingMovie.Size = fileInfo.Exists ? fileInfo.Length : 0;
                exisingMovie.SizeText = Utility.GetFileSize((long)exisingMovie.Size.Value);
            }
            else if (exisingMovie.FullPath != movie.FullPath && exisingMovie.AlternativeLocations.All(al => al.Location != movie.FullPath))
            {
                AddAlternativeLocation(exisingMovie, movie.FullPath);
            }

            exisingMovie.Index = movie.Index;
        }

        /// <summary>
        /// Records a second copy of a movie. Size is 0 when the file can't be found, and that size
        /// never matches in IsSameFileNameAndSize.
        /// </summary>
        private void AddAlternativeLocation(Movie exisingMovie, string fullPath)
        {
            var fileInfo = new FileInfo(fullPath);
            var al = new AlternativeLocation { Id = AlternativeLocations.GetNextId(), Movie = exisingMovie, Location = fullPath, Size = fileInfo.Exists ? fileInfo.Length : 0 };
            AlternativeLocations.AddObject(al);
        }

        /// <summary>
        /// Files that are neither music nor movie files, as judged by Utility, are ignored.
        /// </summary>
        public void AddFile(string fileName)
        {
            if (Utility.IsMusicFile(fileName))
            {
                AddMusicFile(fileName);
            }
            else if (Utility.IsMovieFile(fileName))
            {
                AddMovieFile(fileName);
            }
        }

        /// <summary>
        /// A path already stored as a movie's main FullPath is skipped. A file matching a known
        /// movie by name and size becomes an alternative location of that movie. Otherwise a new
        /// Pending movie is created.
        /// </summary>
        public void AddMovieFile(string fileName)
        {
            if (IsMovieFullPathAdded(fileName))
            {
                return;
            }

            var movie = GetExistingMovie(fileName);
            if (movie != null)
            {
                AddAlternativeLocation(movie, fileName);
            }
            else
            {
                movie = CreateMovie(fileName);

                // 104857600 bytes is 100 MB (100 × 1024 × 1024). Smaller files return here without
                // being added, so a 700 MB file is kept and a 50 MB file is dropped. The Save
                // below is not reached in that case.
                if (movie.Size < 104857600 && movie.Size != null) return; // movie less than 100 MB

                movie.Id = Movies.GetNextId();
                Movies.AddObject(movie);
            }

            Save();
        }

        /// <summary>
        /// Loads every movie into memory with AsEnumerable, because the match below calls code that
        /// can't be translated into a store query. A path that doesn't exist on disk never matches.
        /// </summary>
        private Movie GetExistingMovie(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            if (fileInfo.Exists)
            {
                return Movies.AsEnumerable().FirstOrDefault(movie => IsSameMovieFile(fileInfo, movie));
            }

            return null;
        }

        /// <summary>
        /// A movie matches when either its own file or any of its alternative locations has the
        /// same file name and size.
        /// </summary>
        private static bool IsSameMovieFile(FileInfo fileInfo, Movie movie)
        {
            if (IsSameFileNameAndSize(fileInfo, movie.FileName, movie.Size))
            {
                return true;
            }

            if (movie.AlternativeLocations.Any(al => IsSameFileNameAndSize(fileInfo, Path.GetFileName(al.Location), al.Size)))
            {
                return true;
            }

            return IsSameFileNameAndSize(fileInfo, movie.FileName, movie.Size);
        }

        /// <summary>
        /// Names compare without regard to case and sizes must be equal to the byte. For example,
        /// "film.mkv" of 1,500,000,000 bytes matches a stored "FILM.MKV" of the same size. An
        /// unknown stored size never matches.
        /// </summary>
        private static bool IsSameFileNameAndSize(FileInfo fileInfo, string fileName, decimal? size)
        {
            if (size == null)
            {
                return false;
            }

            if (string.Compare(fileName, fileInfo.Name, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return size == fileInfo.Length;
            }
            return false;
        }

        /// <summary>
        /// Compares only the main FullPath, without regard to case. Alternative locations are not
        /// checked here.
        /// </summary>
        public bool IsMovieFullPathAdded(string fileName)
        {
            return Movies.Any(o => string.Compare(o.FullPath, fileName, StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        /// <summary>
        /// Refreshes the counts shown in the titles of the fixed movie nodes, for example "Failed
        /// (2)", counting only movies for which CanShow(showDrivesMoviesOnly) is true. The returned
        /// processing sequence is a deferred query, so it is evaluated again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<Movie> UpdateTitles(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            var processingMovies = UpdateProcessingTitle(showDrivesMoviesOnly);
            UpdateFailedTitle(showDrivesMoviesOnly);
            UpdateNewMovieTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateFevoriteMovieTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateWatchedMovieTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateWishListTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateRecommendedMovieTitle(showDrivesMoviesOnly, selectedProfile);
            var mustWatchLibraryItem = GetOrCreateFixedLibraryItem(LibraryItemType.IMDbMustWatchList);
            mustWatchLibraryItem.Title = string.Format("Must Watch ({0})", mustWatchLibraryItem.Movies.Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
            return processingMovies;
        }

        public void UpdateRecommendedMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            var recomendedLibraryItem = GetOrCreateFixedLibraryItem(LibraryItemType.RecommendedMovieLibrary);
            recomendedLibraryItem.Title = string.Format("Recommended ({0})", GetRecommendedMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
        }

        public void UpdateWishListTitle(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            var wishListItem = GetOrCreateFixedLibraryItem(LibraryItemType.WishListLibrary);
            wishListItem.Title = string.Format("Wish List ({0})", GetWishListMovie(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
        }

        public void UpdateWatchedMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            var watchedLibraryItem = GetOrCreateFixedLibraryItem(LibraryItemType.WatchListLibrary);
            watchedLibraryItem.Title = string.Format("Watched ({0})", GetWatchedMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
        }

        public void UpdateFevoriteMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            var favoriteLibraryItem = GetOrCreateFixedLibraryItem(LibraryItemType.StaredMovieLibrary);
            favoriteLibraryItem.Title = string.Format("Favorite ({0})", GetStarMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
        }

        public void UpdateNewMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile)
        {
            var unreadLibraryItem = GetOrCreateFixedLibraryItem(LibraryItemType.UnreadMovieLibrary);
            unreadLibraryItem.Title = string.Format("New ({0})", GetNewMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
        }

        public void UpdateFailedTitle(bool showDrivesMoviesOnly)
        {
            var failedLibraryItem = GetOrCreateFixedLibraryItem(LibraryItemType.FailedLibrary);
            failedLibraryItem.Title = string.Format("Failed ({0})", GetFailedMovies().Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
        }

        public IEnumerable<Movie> UpdateProcessingTitle(bool showDrivesMoviesOnly)
        {
            var processingLibraryItem = GetOrCreateFixedLibraryItem(LibraryItemType.ProcessingLibrary);
            var processingMovies = GetProcessingMovies().Where(m => m.CanShow(showDrivesMoviesOnly));
            processingLibraryItem.Title = string.Format("Processing ({0})", processingMovies.Count());
            return processingMovies;
        }

        /// <summary>
        /// Takes the profile's unwatched entries with a positive Recommendation, highest first. The
        /// matching movies are then sorted by their position in that id list, so ids [7, 3] put
        /// movie 7 ahead of movie 3. Movies without a profile entry are never included.
        /// </summary>
        public IEnumerable<Movie> GetRecommendedMovies(Profile selectedProfile)
        {
            var profileMovieIds = selectedProfile.ProfileMovies
                .Where(pm => !pm.Watched && pm.Recommendation.HasValue && pm.Recommendation > 0)
                .OrderByDescending(pm => pm.Recommendation)
                .Select(pm => pm.MovieId).ToList();
            return Movies.Where(m => profileMovieIds.Contains(m.Id)).ToList().OrderBy(m => profileMovieIds.IndexOf(m.Id));
        }

        /// <summary>
        /// Status is compared with the literal strings "Pending" and "Processing".
        /// </summary>
        public IEnumerable<Movie> GetProcessingMovies()
        {
            return Movies.Where(m => m.Status == "Pending" || m.Status == "Processing");
        }

        /// <summary>
        /// CreateDate is set to the current local time; GetRecentlyAddedMovies filters on it.
        /// </summary>
        private static Movie CreateMovie(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            var movie = new Movie
                            {
                                FileName = fileInfo.Name,
                                FullPath = fileName,
                                Size = fileInfo.Length,
                                SizeText = Utility.GetFileSize(fileInfo.Length),
                                CreateDate = DateTime.Now,
                                Status = MovieStatus.Pending,
                                WeightedRating = 0,
                            };
            return movie;
        }

        /// <summary>
        /// A FullPath already stored, compared without regard to case, is skipped. The new music is
        /// added to the "Last Imported Music" node. This method doesn't call Save itself, so the
        /// change is written by a later Save.
        /// </summary>
        public void AddMusicFile(string fileName)
        {
            if (IsMusicFileAdded(fileName))
            {
                return;
            }
            var music = CreateMusic(fileName);
            music.Id = Musics.GetNextId();
            Musics.AddObject(music);
            AddMusicToLibrary(music, GetOrCreateFixedLibraryItem("Last Imported Music"));
        }

        /// <summary>
        /// Order matters: tags are read first, so the links rebuilt below use the values taken from
        /// the file.
        /// </summary>
        public void UpdateTagAndLink(Music music)
        {
            UpdateTags(music);
            UnlinkMusic(music);
            LinkMusic(music);
        }

        public bool IsMusicFileAdded(string fileName)
        {
            return Musics.Any(o => string.Compare(o.FullPath, fileName, StringComparison.OrdinalIgnoreCase) == 0);
        }

        #endregion

        /// <summary>
        /// Rebuilds every category link of the movie from the JSON. Comma-separated token values
        /// become one node each, so a Genre of "Drama, Crime" yields "Drama" and "Crime" under the
        /// genre root. Rated and Year come from the entity fields and are only linked when present.
        /// </summary>
        public void LinkMovie(Movie movie, JObject jsonObject)
        {
            UnLinkMovie(movie);
            AddMovieToLibrary(jsonObject, movie, "Genre", LibraryItemType.MovieGenreLibrary, "Movie Genre");
            AddMovieToLibrary(jsonObject, movie, "Director", LibraryItemType.DirectorLibrary, "Director");
            AddMovieToLibrary(jsonObject, movie, "Writer", LibraryItemType.WriterLibrary, "Writer");
            AddMovieToLibrary(jsonObject, movie, "Actors", LibraryItemType.ActorLibrary, "Actor");

            if (!string.IsNullOrWhiteSpace(movie.Rated))
            {
                AddMovieToLibrary(movie.Rated, LibraryItemType.RatedLibrary, "Rated", movie);
            }

            if (movie.Year != null)
            {
                AddMovieToLibrary(movie.Year.ToString(), LibraryItemType.YearLibrary, "Year", movie);
            }
            
            movie.UpdateLibraryInformation();
            
            Save();
        }

        /// <summary>
        /// Works on a copy of the collection, because removing from li.Movies also changes
        /// movie.LibraryItems during the loop.
        /// </summary>
        private static void UnLinkMovie(Movie movie)
        {
            foreach (var li in movie.LibraryItems.ToArray())
            {
                li.Movies.Remove(movie);
            }
        }

        /// <summary>
        /// The token's text is split on commas and spaces are trimmed from each part. Blank parts
        /// become "Unknown" in the overload below.
        /// </summary>
        private void AddMovieToLibrary(JObject jsonObject, Movie movie, string tokenName, string parentLibraryType, string libraryItemType)
        {
            var value = (string)jsonObject.SelectToken(tokenName);
            var values = value.Split(',');
            foreach (var valueSplit in values.Select(s => s.Trim(' ')))
            {
                AddMovieToLibrary(valueSplit, parentLibraryType, libraryItemType, movie);
            }
        }

        /// <summary>
        /// Finds or creates the category node under the fixed parent by title, ignoring case. The
        /// Contains check keeps a movie from being linked to the same node twice.
        /// </summary>
        public void AddMovieToLibrary(string title, string parentLibraryType, string libraryItemType, Movie movie)
        {
            title = GetTitle(title);

            var libraryItem = CreateLibraryItem(GetOrCreateFixedLibraryItem(parentLibraryType), title, libraryItemType, null);
            if (libraryItem.Movies.Contains(movie)) return;
            
            libraryItem.Movies.Add(movie);
        }

        /// <summary>
        /// A blank field goes to the "Unknown" node of that category. GetParentType maps each
        /// category type to its fixed root.
        /// </summary>
        public void LinkMusic(Music music)
        {
            AddToLibrary(music, music.Genre, "Genre");
            AddToLibrary(music, music.Artist, "Artist");
            AddToLibrary(music, music.Album, "Album");
            AddToLibrary(music, music.Composer, "Composer");
            Save();
        }

        private void AddToLibrary(Music music, string title, string type)
        {
            title = GetTitle(title);

            var album = CreateLibraryItem(GetOrCreateFixedLibraryItem(LibraryItemType.GetParentType(type)), title, type, null);
            AddMusicToLibrary(music, album);
        }

        /// <summary>
        /// Playlist links are kept. Every other node loses this music, and a node left with no
        /// music is deleted. Save runs once for each removed link.
        /// </summary>
        public void UnlinkMusic(Music music)
        {
            foreach (var libraryItem in music.LibraryItems.Where(o => o.Type != "Playlist").ToArray())
            {
                music.LibraryItems.Remove(libraryItem);
                libraryItem.Musics.Remove(music);
                if (libraryItem.Musics.Count == 0)
                {
                    RemoveLibraryItem(libraryItem);
                }

                Save();
            }
        }

        /// <summary>
        /// Every link to music, movies, parents and children is cleared before DeleteObject, so the
        /// object graph keeps no reference to the deleted item.
        /// </summary>
        public void RemoveLibraryItem(LibraryItem libraryItem)
        {
            // Removed Music - LibraryItem Relationship
            foreach (var music in libraryItem.Musics.ToArray())
            {
                libraryItem.Musics.Remove(music);
            }

            // Removed Movie - LibraryItem Relationship
            foreach (var movie in libraryItem.Movies.ToArray())
            {
                libraryItem.Movies.Remove(movie);
            }

            // Remove LibraryItem as a Parent in association with its Children
            foreach (var parentLibraryItem in libraryItem.Parents.ToArray())
            {
                parentLibraryItem.Children.Remove(libraryItem);
            }

            // Remove LibraryItem as a Child in association with its Parents 
            foreach (var childLibraryItem in libraryItem.Children.ToArray())
            {
                childLibraryItem.Parents.Remove(libraryItem);
            }
            LibraryItems.DeleteObject(libraryItem);
        }

        /// <summary>
        /// Non-blank titles are trimmed, so " Rock " and "Rock" go to one node; null or blank
        /// titles map to Unknown.
        /// </summary>
        private static string GetTitle(string actualTitle)
        {
            if (!string.IsNullOrWhiteSpace(actualTitle))
            {
                // remove the extra space around the title
                return actualTitle.Trim();
            }
            // else update a default value
            return Unknown;
        }

        private void AddMusicToLibrary(Music music, LibraryItem album)
        {
            if (!album.Musics.Contains(music)) { album.Musics.Add(music); }
        }

        /// <summary>
        /// Searches only the given parent's direct children, ignoring case, so the same title can
        /// exist under different parents. A new child gets a fresh GUID id and Index -1 and is
        /// saved at once. When mainLibraryType is given, the child is also attached to that root.
        /// </summary>
        private LibraryItem CreateLibraryItem(LibraryItem parent, string title, string childType,
                                              string mainLibraryType)
        {
            var child = parent.Children.FirstOrDefault(a => string.Compare(a.Title, title, true) == 0);
            if (child == null)
            {
                child = new LibraryItem
                            {
                                Id = Guid.NewGuid().ToString(),
                                Title = title,
                                Type = childType,
                                Index = -1,
                                HasChildren = false
                            };
                parent.Children.Add(child);
                parent.HasChildren = true;

                if (mainLibraryType != null)
                {
                    var rootLibraryItem = GetOrCreateFixedLibraryItem(mainLibraryType);
                    rootLibraryItem.Children.Add(child);
                    rootLibraryItem.HasChildren = true;
                }

                LibraryItems.AddObject(child);
                Save();
            }
            return child;
        }

        public LibraryItem CreateLibraryItem(string type, string title)
        {
            return CreateLibraryItem(Guid.NewGuid().ToString(), type, title, -1);
        }

        /// <summary>
        /// Unlike the overload above, this one searches all library items for a matching type and
        /// title, ignoring case. A non-root item is attached to its parent as a parent link, not as
        /// a child.
        /// </summary>
        private LibraryItem CreateLibraryItem(string id, string type, string title, int index)
        {
            var item = LibraryItems.FirstOrDefault(o => o.Type == type && string.Compare(o.Title, title, true) == 0);
            if (item == null)
            {
                item = new LibraryItem { Id = id, Title = title, Type = type, Index = index, HasChildren = false };
                if (!LibraryItemType.IsRootItem(type))
                {
                    var parentItem = GetOrCreateFixedLibraryItem(LibraryItemType.GetParentType(type));
                    item.Parents.Add(parentItem);
                    parentItem.HasChildren = true;
                }
                LibraryItems.AddObject(item);
                Save();
            }
            return item;
        }

        /// <summary>
        /// Fixed nodes created here are matched by type alone, so at most one per type is created
        /// through this method. An existing node only has its Index refreshed to the current order.
        /// </summary>
        private void CreateLibraryItemForType(string id, string type, string title, int index)
        {
            var item = LibraryItems.FirstOrDefault(o => o.Type == type);
            if (item == null)
            {
                item = new LibraryItem { Id = id, Title = title, Type = type, Index = index, HasChildren = false };
                if (!LibraryItemType.IsRootItem(type))
                {
                    var parentItem = GetOrCreateFixedLibraryItem(LibraryItemType.GetParentType(type));
                    item.Parents.Add(parentItem);
                    parentItem.HasChildren = true;
                }
                LibraryItems.AddObject(item);
                Save();
            }
            else
            {
                item.Index = index;
                Save();
            }
        }

        /// <summary>
        /// Fixed nodes use their type string as their Id, so the lookup is by Id. A missing node is
        /// added with Index -1 and, unless it is a root, attached below its parent. The parent is
        /// fetched or created the same way, which can create a whole chain. Nothing is saved here.
        /// </summary>
        public LibraryItem GetOrCreateFixedLibraryItem(string type)
        {
            var movieLibrary = LibraryItems.FirstOrDefault(o => o.Id == type);
            if (movieLibrary == null)
            {
                movieLibrary = new LibraryItem { Id = type, Title = type, Type = type, Index = -1, HasChildren = false };
                LibraryItems.AddObject(movieLibrary);
                if (!LibraryItemType.IsRootItem(type))
                {
                    var item = GetOrCreateFixedLibraryItem(type == "Playlist" ? "Playlist" : LibraryItemType.GetParentType(type));
                    item.Children.Add(movieLibrary);
                    item.HasChildren = true;
                }
            }
            return movieLibrary;
        }

        /// <summary>
        /// Returns null when the node has not been created yet.
        /// </summary>
        public LibraryItem GetFixedLibraryItem(string type)
        {
            var movieLibrary = LibraryItems.FirstOrDefault(o => o.Id == type);
            return movieLibrary;
        }

        #region Database Update

        /// <summary>
        /// Runs at start-up before any context opens. Connection strings that use the DataDirectory
        /// placeholder then resolve to the user's application data folder.
        /// </summary>
        public static void UpdateDatabase()
        {
            // load connection string from the user appdata location
            var dataDirectory = SystemHelper.GetAppDataLocation();
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);

            // A missing file, or one without a readable DBUpdate table, is overwritten with the
            // embedded database, as is one of an older format. Data in such a file is replaced, not
            // upgraded. A file that can't be opened otherwise stops the start instead.
            if (!File.Exists(Path.Combine(dataDirectory, "MediaAssistant.sdf")) || !IsSupportedVersion())
            {
                // database is not found or it is an old version of the database
                ResourceHelper.CopyEmbededResource("MediaAssistant.DAL.MediaAssistant.sdf",
                                                   Path.Combine(dataDirectory, "MediaAssistant.sdf"));
            }
            else
            {
                // A supported file at an older version keeps its data and is brought up to date by
                // the update script.
                IsUpdatedVersion = IsDatabaseUpdatedVersion();
                if (!IsUpdatedVersion)
                {
                    // upgrade database to new version
                    RunUpdateScript();
                }
            }
        }

        /// <summary>
        /// Opens the connection named "MediaAssistantDB" from the configuration file.
        /// </summary>
        private static bool IsSupportedVersion()
        {
            // here we test our persisted connection string 
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["MediaAssistantDB"].ConnectionString;

            var connection = new SqlCeConnection(connectionString);
            try
            {
                connection.Open();
            }
            catch (SqlCeInvalidDatabaseFormatException)
            {
                // A file of an older format is unsupported. Any other failure to open, such as a
                // locked file, is an error, so the file is never replaced for it.
                return false;
            }
            try
            {
                // Any failure to read the DBUpdate table, including a missing table, counts as
                // unsupported. The reader is only created, and no rows are read.
                var command = new SqlCeCommand("Select * from DBUpdate", connection);
                // A file without a readable DBUpdate table is unsupported.
                command.ExecuteReader();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// True only when DBUpdate holds a row whose Version equals CurrentVersion. Any error,
        /// including a failure to open, gives false, and UpdateDatabase then runs the update
        /// script.
        /// </summary>
        private static bool IsDatabaseUpdatedVersion()
        {
            // here we test our persisted connection string 
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["MediaAssistantDB"].ConnectionString;

            var connection = new SqlCeConnection(connectionString);
            try
            {
                connection.Open();
                var command = new SqlCeCommand(string.Format("Select * from DBUpdate where Version='{0}'", CurrentVersion),
                                               connection);
                return command.ExecuteReader().Read();
            }
            catch
            {
                return false;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// The script is split on every semicolon. Blank pieces and pieces shorter than 5
        /// characters are skipped. Each statement runs on its own, and one that fails is ignored
        /// before the next runs. A failure to open or read the script ends the method without an
        /// error.
        /// </summary>
        private static void RunUpdateScript()
        {
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["MediaAssistantDB"].ConnectionString;

            var connection = new SqlCeConnection(connectionString);
            try
            {
                connection.Open();
                // Run Update Script
                var script = GetUpdateScript();
                var commands = script.Split(";".ToCharArray()).Where(s => !string.IsNullOrWhiteSpace(s));
                foreach (var command in commands)
                {
                    if (command.Length >= 5)
                    {
                        try
                        {
                            var sqlCommand = new SqlCeCommand(command, connection);
                            sqlCommand.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                connection.Close();
            }
        }



        /// <summary>
        /// Reads the embedded update script by its resource name.
        /// </summary>
        private static string GetUpdateScript()
        {
            return ResourceHelper.ReadText("MediaAssistant.DAL.DBUpdateScript.UpdateScript.sql");
        }

        #endregion

        /// <summary>
        /// Builds a connection string for a SQL Server Express user instance that attaches
        /// MediaAssistantDB.mdf from the application data folder.
        /// </summary>
        public static string GetConnectionString()
        {
            return string.Format(
                "Data Source=.\\SQLEXPRESS;AttachDbFilename=\"{0}\";Integrated Security=True;Connect Timeout=30;User Instance=True",
                Path.Combine(SystemHelper.GetAppDataLocation(), "MediaAssistantDB.mdf"));
        }

        /// <summary>
        /// A null movie gives null. Otherwise the profile's entry for the movie is returned, and a
        /// missing one is created and saved first.
        /// </summary>
        public ProfileMovie GetOrCreateProfileMovie(Movie movie, Profile selectedProfile)
        {
            if (movie == null) return null;

            var profileMovie = selectedProfile.ProfileMovies.FirstOrDefault(pm => pm.MovieId == movie.Id);
            if (profileMovie == null)
            {
                profileMovie = new ProfileMovie { Movie = movie, Profile = selectedProfile };
                ProfileMovies.AddObject(profileMovie);
                Save();
            }

            return profileMovie;
        }

        /// <summary>
        /// Only movies with a file path count. A movie is new for the profile when it has no
        /// profile entry or when the entry's IsNewMovie reports true.
        /// </summary>
        public IEnumerable<Movie> GetNewMovies(Profile selectedProfile)
        {
            return Movies.Where(m => m.FullPath != null)
                .ToArray().Select(movie => new { movie, profileMovie = movie.GetProfileMovie(selectedProfile) })
                .Where(a => a.profileMovie == null || a.profileMovie.IsNewMovie())
                .Select(a => a.movie).ToList();
        }

        /// <summary>
        /// Only movies with a file path and an entry that IsRecentlyPlayedMovie accepts; the most
        /// recently played comes first.
        /// </summary>
        public IEnumerable<Movie> GetRecentlyPlayedMovies(Profile profile)
        {
            return Movies.Where(m => m.FullPath != null)
                .ToArray().Select(movie => new { movie, profileMovie = movie.GetProfileMovie(profile) })
                .Where(a => a.profileMovie != null && a.profileMovie.IsRecentlyPlayedMovie())
                .OrderByDescending(a => a.profileMovie.LastPlayed)
                .Select(a => a.movie).ToList();
        }

        /// <summary>
        /// Also sets Watched on each returned entity, so views can show the flag without looking up
        /// the profile entry.
        /// </summary>
        public IEnumerable<Movie> GetWatchedMovies(Profile selectedProfile)
        {
            var profileMovieIds = selectedProfile.ProfileMovies
                .Where(pm => pm.Watched)
                .Select(pm => pm.MovieId).ToList();
            var watchedMovies = new List<Movie>();
            foreach (var movie in Movies.Where(m => profileMovieIds.Contains(m.Id)))
            {
                movie.Watched = true;
                watchedMovies.Add(movie);
            }
            return watchedMovies;
        }

        /// <summary>
        /// A null IsInWishList counts as not on the wish list. Returned entities get IsInWishList
        /// set to true.
        /// </summary>
        public IEnumerable<Movie> GetWishListMovie(Profile selectedProfile)
        {
            var profileMovieIds = selectedProfile.ProfileMovies
                .Where(pm => pm.IsInWishList != null && pm.IsInWishList.Value)
                .Select(pm => pm.MovieId).ToList();
            var wishListMovies = new List<Movie>();
            foreach (var movie in Movies.Where(m => profileMovieIds.Contains(m.Id)))
            {
                movie.IsInWishList = true;
                wishListMovies.Add(movie);
            }
            return wishListMovies;
        }

        /// <summary>
        /// Any rating above zero counts as starred. Returned entities get IsStarred set to true.
        /// </summary>
        public IEnumerable<Movie> GetStarMovies(Profile selectedProfile)
        {
            var profileMovieIds = selectedProfile.ProfileMovies
                .Where(pm => pm.Star > 0)
                .Select(pm => pm.MovieId).ToList();
            var starMovies = new List<Movie>();
            foreach (var movie in Movies.Where(m => profileMovieIds.Contains(m.Id)))
            {
                movie.IsStarred = true;
                starMovies.Add(movie);
            }
            return starMovies;
        }

        public IEnumerable<Movie> GetFailedMovies()
        {
            return Movies.Where(m => m.Status == MovieStatus.Failed);
        }

        /// <summary>
        /// Blank titles give an empty result. Titles already asked about are answered from the
        /// RecommendedMovies rows with an exact QueryTitle match. Otherwise the service is queried
        /// and each name is stored and saved, with the RecommendationNotFound placeholder stored
        /// when the service returns none. Any exception, such as a failed request or an unexpected
        /// JSON shape, gives an empty result.
        /// </summary>
        public IEnumerable<string> GetRecommendedMovieTitles(string movieTitle)
        {
            if (string.IsNullOrWhiteSpace(movieTitle))
            {
                return new string[0];
            }
            try
            {
                var recommendedMovies = RecommendedMovies.Where(m => m.QueryTitle == movieTitle);
                if (recommendedMovies.Count() > 0)
                {
                    return recommendedMovies.Select(m => m.RecommendedMovieTitle);
                }
                else
                {
                    // The title is escaped for the query string.
                    var content = WebRequestHelper.GetContent(string.Format(URL, Uri.EscapeDataString(movieTitle)));
                    var jsonObject = JObject.Parse(content);
                    // Expects a "Similar" object holding a "Results" array whose entries carry a
                    // "Name".
                    var results = jsonObject["Similar"]["Results"];
                    var recommendationNames =
                        results.Select(token => (string)token.SelectToken("Name")).Where(name => !string.IsNullOrWhiteSpace(name)).ToList();
                    if (recommendationNames.Count == 0)
                    {
                        recommendationNames.Add(RecommendationNotFound);
                    }
                    foreach (var title in recommendationNames)
                    {
                        AddRecommendation(movieTitle, title);
                    }
                    return recommendationNames;
                }
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Saves each recommendation at once, unless TurnOffSaving is set.
        /// </summary>
        private void AddRecommendation(string movieTitle, string recommendedTitle)
        {
            var recomendation = new RecommendedMovie { QueryTitle = movieTitle, RecommendedMovieTitle = recommendedTitle, Id = RecommendedMovies.GetNextId() };
            RecommendedMovies.AddObject(recomendation);
            Save();
        }

        /// <summary>
        /// Assigns an id from GetNextId before adding, then saves.
        /// </summary>
        public void AddMovie(Movie movie)
        {
            movie.Id = Movies.GetNextId();
            Movies.AddObject(movie);
            Save();
        }

        /// <summary>
        /// Checks by type, so a must-watch node created by any path counts.
        /// </summary>
        public bool IsIMDb250WishListExists()
        {
            return LibraryItems.Any(o => o.Type == LibraryItemType.IMDbMustWatchList);
        }

        /// <summary>
        /// Returns movies whose CreateDate falls within the last 30 days of local time; run at
        /// noon, the cutoff is noon 30 days earlier. The profile argument is not used in the
        /// filter.
        /// </summary>
        public List<Movie> GetRecentlyAddedMovies(Profile selectedProfile)
        {
            var lastDate = DateTime.Now.Subtract(TimeSpan.FromDays(30));
            return Movies.Where(m => m.CreateDate > lastDate).ToList();
        }
    }
}
