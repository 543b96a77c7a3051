/*
 * An Entity Framework ObjectContext over the media database that also holds the import, tagging,
 * linking and query logic for movies and music. Files enter through AddFile and become Movie or
 * Music rows with a pending status. They are later enriched: music by reading ID3 or ASF tags,
 * movies from a JSON record through UpdateMovie. The link methods then attach them to a tree of
 * LibraryItem rows (genre, artist, year and so on), created on demand under fixed root items found
 * by id. Many mutating methods call Save, which runs SaveChanges unless TurnOffSaving is set, so a
 * batch can defer writing to one flush. The static UpdateDatabase prepares or patches the SQLite
 * file before any context uses it.
 */
namespace MediaAssistant.DAL {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Objects;
    using System.Data.EntityClient;
    using System.Linq;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class MediaAssistantSqliteDbEntities : ObjectContext {
        
        /// <summary>
        /// Backing fields for the entity set properties below. Each stays null until its property
        /// is first read, then holds the set created for this context, so a context builds each set
        /// at most once.
        /// </summary>
        private ObjectSet<AlternativeLocation> _AlternativeLocations;

        private ObjectSet<DBUpdate> _DBUpdates;

        private ObjectSet<LibraryItem> _LibraryItems;

        private ObjectSet<Movie> _Movies;

        private ObjectSet<Music> _Musics;

        private ObjectSet<Profile> _Profiles;

        private ObjectSet<ProfileMovie> _ProfileMovies;

        private ObjectSet<ProfileMusic> _ProfileMusics;

        private ObjectSet<RecommendedMovie> _RecommendedMovies;

        private ObjectSet<ScannedDirectory> _ScannedDirectories;

        /// <summary>
        /// Title given to any library item whose source value is null, empty or whitespace (see
        /// GetTitle), so blank genres, artists or ratings collect under one item with this title.
        /// </summary>
        public const string Unknown = "Unknown";

        /// <summary>
        /// Request template for the recommendation web service. {0} receives the escaped movie
        /// title in GetRecommendedMovieTitles, and the reply is parsed as JSON.
        /// </summary>
        private const string URL = "http://www.tastekid.com/ask/ws?q={0}&f=YOUR_TASTEKID_F&k=YOUR_TASTEKID_KEY&type=movie&format=JSON";

        /// <summary>
        /// Stored as the single recommendation when the service returns no names. The title then
        /// counts as looked up, and later calls answer from the table instead of asking the service
        /// again.
        /// </summary>
        public const string RecommendationNotFound = "Recommendation not found";

        /// <summary>
        /// Compared with the Version column of the DBUpdate table in IsDatabaseUpdatedVersion. When
        /// no row has this value, the update script runs.
        /// </summary>
        private const string CurrentVersion = "1.7";

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public MediaAssistantSqliteDbEntities() : 
                base("name=MediaAssistantSqliteDbEntities", "MediaAssistantSqliteDbEntities") {
            // Lazy loading lets navigation collections such as movie.LibraryItems,
            // library.Children or profile.ProfileMovies fill on first access. Many methods here
            // walk those collections without an explicit Include and depend on this setting. This
            // constructor resolves the connection by its name in the application config.
            ContextOptions.LazyLoadingEnabled  = true;
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public MediaAssistantSqliteDbEntities(string connectionString) : 
                base(connectionString, "MediaAssistantSqliteDbEntities") {
            // Same lazy-loading setting as the default constructor, but the caller supplies the
            // connection string.
            ContextOptions.LazyLoadingEnabled  = true;
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public MediaAssistantSqliteDbEntities(EntityConnection connection) : 
                base(connection, "MediaAssistantSqliteDbEntities") {
            // Uses an already built EntityConnection, with lazy loading enabled as in the other
            // constructors.
            ContextOptions.LazyLoadingEnabled  = true;
        }
        
        /// <summary>
        /// Each set property creates its ObjectSet on first read under the entity set name from the
        /// model and returns the cached one afterwards. A query on the set goes to the store, so it
        /// does not return objects that were added to the context but not yet saved.
        /// </summary>
        public ObjectSet<AlternativeLocation> AlternativeLocations {
            get {
                if ((this._AlternativeLocations == null)) {
                    this._AlternativeLocations = base.CreateObjectSet<AlternativeLocation>("AlternativeLocations");
                }
                return this._AlternativeLocations;
            }
        }
        
        public ObjectSet<DBUpdate> DBUpdates {
            get {
                if ((this._DBUpdates == null)) {
                    this._DBUpdates = base.CreateObjectSet<DBUpdate>("DBUpdates");
                }
                return this._DBUpdates;
            }
        }

        public ObjectSet<LibraryItem> LibraryItems {
            get {
                if ((this._LibraryItems == null)) {
                    this._LibraryItems = base.CreateObjectSet<LibraryItem>("LibraryItems");
                }
                return this._LibraryItems;
            }
        }

        public ObjectSet<Movie> Movies {
            get {
                if ((this._Movies == null)) {
                    this._Movies = base.CreateObjectSet<Movie>("Movies");
                }
                return this._Movies;
            }
        }
        
        public ObjectSet<Music> Musics {
            get {
                if ((this._Musics == null)) {
                    this._Musics = base.CreateObjectSet<Music>("Musics");
                }
                return this._Musics;
            }
        }
        
        public ObjectSet<Profile> Profiles {
            get {
                if ((this._Profiles == null)) {
                    this._Profiles = base.CreateObjectSet<Profile>("Profiles");
                }
                return this._Profiles;
            }
        }
        
        public ObjectSet<ProfileMovie> ProfileMovies {
            get {
                if ((this._ProfileMovies == null)) {
                    this._ProfileMovies = base.CreateObjectSet<ProfileMovie>("ProfileMovies");
                }
                return this._ProfileMovies;
            }
        }
        
        public ObjectSet<ProfileMusic> ProfileMusics {
            get {
                if ((this._ProfileMusics == null)) {
                    this._ProfileMusics = base.CreateObjectSet<ProfileMusic>("ProfileMusics");
                }
                return this._ProfileMusics;
            }
        }
        
        public ObjectSet<RecommendedMovie> RecommendedMovies {
            get {
                if ((this._RecommendedMovies == null)) {
                    this._RecommendedMovies = base.CreateObjectSet<RecommendedMovie>("RecommendedMovies");
                }
                return this._RecommendedMovies;
            }
        }
        
        public ObjectSet<ScannedDirectory> ScannedDirectories {
            get {
                if ((this._ScannedDirectories == null)) {
                    this._ScannedDirectories = base.CreateObjectSet<ScannedDirectory>("ScannedDirectories");
                }
                return this._ScannedDirectories;
            }
        }
        
        /// <summary>
        /// Each AddTo method only attaches the object to the named entity set in the Added state.
        /// Nothing is written until SaveChanges, which this class reaches through Save.
        /// </summary>
        public void AddToAlternativeLocations(AlternativeLocation alternativeLocation) {
            base.AddObject("AlternativeLocations", alternativeLocation);
        }
        
        public void AddToDBUpdates(DBUpdate dBUpdate) {
            base.AddObject("DBUpdates", dBUpdate);
        }
        
        public void AddToLibraryItems(LibraryItem libraryItem) {
            base.AddObject("LibraryItems", libraryItem);
        }
        
        public void AddToMovies(Movie movie) {
            base.AddObject("Movies", movie);
        }
        
        public void AddToMusics(Music music) {
            base.AddObject("Musics", music);
        }
        
        public void AddToProfiles(Profile profile) {
            base.AddObject("Profiles", profile);
        }
        
        public void AddToProfileMovies(ProfileMovie profileMovie) {
            base.AddObject("ProfileMovies", profileMovie);
        }
        
        public void AddToProfileMusics(ProfileMusic profileMusic) {
            base.AddObject("ProfileMusics", profileMusic);
        }
        
        public void AddToRecommendedMovies(RecommendedMovie recommendedMovie) {
            base.AddObject("RecommendedMovies", recommendedMovie);
        }
        
        public void AddToScannedDirectories(ScannedDirectory scannedDirectory) {
            base.AddObject("ScannedDirectories", scannedDirectory);
        }

        /// <summary>
        /// Set only by UpdateDatabase when the database file already exists: true when a DBUpdate
        /// row carries CurrentVersion. It stays false when the file was just copied from the
        /// embedded resource.
        /// </summary>
        public static bool IsUpdatedVersion { get; private set; }

        /// <summary>
        /// Builds an unsaved Music row from the file on disk. FileInfo.Length throws if the file is
        /// missing, so the path must exist. TagStatus starts as InvalidData, and UpdateTags or
        /// UpdateFileTag set it to Synced after a successful pass.
        /// </summary>
        private static Music CreateMusic(string fileName) {
            var fileInfo = new System.IO.FileInfo(fileName);
            return new Music
                            {
                                Id = Guid.NewGuid().ToString(),
                                FileName = fileInfo.Name,
                                FullPath = fileName,
                                Size = fileInfo.Length,
                                SizeText = Utility.GetFileSize(fileInfo.Length),
                                Score = 0,
                                Status = Constants.MusicStatus.Pending,
                                TagStatus = "InvalidData"
                            };
        }

        /// <summary>
        /// Reads tags into the entity by extension, compared case-insensitively (.mp3 or .wma).
        /// Other extensions read nothing yet still get TagStatus Synced. Any exception from the tag
        /// readers is swallowed before the status line, so a failed read leaves TagStatus as it
        /// was, for example InvalidData for a fresh file.
        /// </summary>
        private static void UpdateTags(Music music) {
            try
            {
                var fullPath = music.FullPath;
                var ext = System.IO.Path.GetExtension(fullPath);
                // GetExtension returns null only for a null path. A path without an extension
                // gives an empty string and falls through the switch.
                if (ext == null) return;

                switch (ext.ToLower())
                {
                    case ".mp3":
                        ReadMp3FileTags(music, fullPath);
                        break;
                    case ".wma":
                        ReadWmaFileTags(music, fullPath);
                        break;
                }
                music.TagStatus = "Synced";
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// The ContentDescription title wins when it has text; otherwise the extended "Title"
        /// attribute is used. The "as string" casts turn a missing or non-string attribute into
        /// null rather than throwing.
        /// </summary>
        private static void ReadWmaFileTags(Music music, string filePath) {
            var asfTag = new Tags.ASF.ASFTagInfo(filePath, true);
            if (!string.IsNullOrWhiteSpace(asfTag.ContentDescription.Title))
            {
                music.Title = asfTag.ContentDescription.Title;
            }
            else
            {
                music.Title = asfTag.ExContentDescription["Title"] as string;
            }
            music.Album = asfTag.ExContentDescription["WM/AlbumTitle"] as string;
            music.Genre = asfTag.ExContentDescription["WM/Genre"] as string;
            // Artist is read from the album-artist attribute, and UpdateWmaFileTag writes Artist
            // back to the same attribute, so reading and writing stay symmetric.
            music.Artist = asfTag.ExContentDescription["WM/AlbumArtist"] as string;
        }

        /// <summary>
        /// An ID3v2 tag is preferred. ID3v1 is read only when no v2 tag exists, and it supplies
        /// album, artist and title only, leaving genre, composer and time unchanged.
        /// </summary>
        private static void ReadMp3FileTags(Music music, string filePath) {
            var id3 = new Tags.ID3.ID3Info(filePath, true);
            if (id3.ID3v2Info.HaveTag)
            {
                music.Album = id3.ID3v2Info.GetTextFrame("TALB");
                music.Artist = id3.ID3v2Info.GetTextFrame("TPE1");
                music.Genre = id3.ID3v2Info.GetTextFrame("TCON");
                music.Composer = id3.ID3v2Info.GetTextFrame("TCOM");
                music.Title = id3.ID3v2Info.GetTextFrame("TIT2");
                music.Time = id3.ID3v2Info.Length;
                // The length is passed as milliseconds: 215,000 gives a TimeSpan of 3 minutes 35
                // seconds, which Helper.ConvertTo.String then formats as text.
                music.TimeText = Helper.ConvertTo.String(new TimeSpan(0, 0, 0, 0, id3.ID3v2Info.Length));
            }
            else if (id3.ID3v1Info.HaveTag)
            {
                music.Album = id3.ID3v1Info.Album;
                music.Artist = id3.ID3v1Info.Artist;
                music.Title = id3.ID3v1Info.Title;
            }
        }

        /// <summary>
        /// Re-files the music under its genre, artist, album and composer items using its current
        /// field values. UnlinkMusic first drops the old non-playlist items and deletes any left
        /// empty. TagStatus is then set to InvalidFile, which UpdateFileTag replaces with Synced
        /// once the tags are written into the file.
        /// </summary>
        public void UpdateMusic(Music music) {
            UnlinkMusic(music);
            LinkMusic(music);
            music.TagStatus = "InvalidFile";
        }

        /// <summary>
        /// Writes the entity's fields back into the file's tag. Nothing happens when the file is
        /// missing, and the extension is taken from FileName, not FullPath. Any write error is
        /// swallowed and TagStatus keeps its previous value, so the status shows whether the write
        /// got through.
        /// </summary>
        public void UpdateFileTag(Music music) {
            if (System.IO.File.Exists(music.FullPath))
            {
                try
                {
                    var ext = System.IO.Path.GetExtension(music.FileName);
                    if (ext == null) return;
                    if (ext.ToLower() == ".mp3")
                    {
                        UpdateMp3FileTag(music);
                    }
                    else if (ext.ToLower() == ".wma")
                    {
                        UpdateWmaFileTag(music);
                    }
                    music.TagStatus = "Synced";
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes the title into whichever ASF field already held a non-blank title, mirroring
        /// ReadWmaFileTags. Null fields are written as empty strings, so cleared values replace the
        /// old ones in the file.
        /// </summary>
        private static void UpdateWmaFileTag(Music music) {
            var asfTag = new Tags.ASF.ASFTagInfo(music.FullPath,true);
            if (!string.IsNullOrWhiteSpace(asfTag.ContentDescription.Title))
            {
                asfTag.ContentDescription.Title = music.Title ?? string.Empty;
            }
            else
            {
                asfTag.ExContentDescription["Title"] = music.Title ?? string.Empty;
            }

            asfTag.ExContentDescription["WM/AlbumTitle"] = music.Album ?? string.Empty;
            asfTag.ExContentDescription["WM/Genre"] = music.Genre ?? string.Empty;
            asfTag.ExContentDescription["WM/AlbumArtist"] = music.Artist ?? string.Empty;
            asfTag.Save();
        }

        /// <summary>
        /// Setting FileAttributes.Normal clears read-only and also replaces every other attribute
        /// the file had, such as hidden. The ID3v2 frames are written even when the file carried
        /// only an ID3v1 tag.
        /// </summary>
        private static void UpdateMp3FileTag(Music music) {
            var fileInfo = new System.IO.FileInfo(music.FullPath);
            if (fileInfo.IsReadOnly)
            {
                System.IO.File.SetAttributes(music.FullPath, System.IO.FileAttributes.Normal);
            }
            var id3 = new Tags.ID3.ID3Info(music.FullPath, true);
            id3.ID3v2Info.SetTextFrame("TALB", music.Album ?? string.Empty);
            id3.ID3v2Info.SetTextFrame("TPE1", music.Artist ?? string.Empty);
            id3.ID3v2Info.SetTextFrame("TCON", music.Genre ?? string.Empty);
            id3.ID3v2Info.SetTextFrame("TCOM", music.Composer ?? string.Empty);
            id3.ID3v2Info.SetTextFrame("TIT2", music.Title ?? string.Empty);
            id3.ID3v2Info.Save();
        }

        /// <summary>
        /// Seeds or refreshes the fixed items. Index runs from 1 to 25 in call order: movie roots 1
        /// to 7, movie list items 8 to 17, music roots 18 to 23, Now Playing 24 and Last Imported
        /// Music 25, since the last call passes index without incrementing it. Items made by
        /// CreateLibraryItem keep their old index when they already exist, while
        /// CreateLibraryItemForType rewrites the index of an existing item.
        /// </summary>
        public void CreateFixedLibraryItems() {
            int index = 1;
            CreateLibraryItem("MovieLibrary", "MovieLibrary", "Movies", index++);
            CreateLibraryItem("MovieGenreLibrary", "MovieGenreLibrary", "Genres", index++);
            CreateLibraryItem("ActorLibrary", "ActorLibrary", "Stars", index++);
            CreateLibraryItem("DirectorLibrary", "DirectorLibrary", "Directors", index++);
            CreateLibraryItem("WriterLibrary", "WriterLibrary", "Writers", index++);
            CreateLibraryItem("YearLibrary", "YearLibrary", "Years", index++);
            CreateLibraryItem("RatedLibrary", "RatedLibrary", "Rated", index++);
            // The first argument becomes the Id, which GetOrCreateFixedLibraryItem looks up later.
            // For most list items the last string is only the initial title, which UpdateTitles
            // overwrites with a counted one, for example New becoming New (4).
            CreateLibraryItemForType("UnreadMovieLibrary", "UnreadMovieLibrary", "New", index++);
            CreateLibraryItemForType("StaredMovieLibrary", "StaredMovieLibrary", "Favorit", index++);
            CreateLibraryItemForType("RecommendedMovieLibrary", "RecommendedMovieLibrary", "Recommended", index++);
            CreateLibraryItemForType("WatchListLibrary", "WatchListLibrary", "Watched", index++);
            CreateLibraryItemForType("WishListLibrary", "WishListLibrary", "Wish List", index++);
            CreateLibraryItemForType("IMDbMustWatchList", "IMDbMustWatchList", "Must Watch", index++);
            CreateLibraryItemForType("RecentlyAddedMovieLibrary", "RecentlyAddedMovieLibrary", "Recently Added", index++);
            CreateLibraryItemForType("RecentlyPlayedMovieLibrary", "RecentlyPlayedMovieLibrary", "Recently Played", index++);
            CreateLibraryItemForType("ProcessingLibrary", "ProcessingLibrary", "Processing", index++);
            CreateLibraryItemForType("FailedLibrary", "FailedLibrary", "Failed", index++);


            CreateLibraryItem("MusicLibrary", "MusicLibrary", "Musics", index++);
            CreateLibraryItem("GenreLibrary", "GenreLibrary", "Genres", index++);
            CreateLibraryItem("AlbumLibrary", "AlbumLibrary", "Albums", index++);
            CreateLibraryItem("ArtistLibrary", "ArtistLibrary", "Artists", index++);
            CreateLibraryItem("ComposerLibrary", "ComposerLibrary", "Composers", index++);
            CreateLibraryItem("PlayListLibrary", "PlayListLibrary", "Playlists", index++);
            // Both playlist items share the type Playlist and differ by id. AddMusicFile finds
            // Last Imported Music by this id, and UnlinkMusic never removes music from items of
            // type Playlist.
            CreateLibraryItem("Now Playing", "Playlist", "Now Playing", index++);
            CreateLibraryItem("Last Imported Music", "Playlist", "Last Imported Music", index);            
        }

        /// <summary>
        /// Merges a JSON movie record (imdbID plus the fields read by Movie.UpdateMovie) into the
        /// library. If a row already has that IMDb id, that row is refreshed and relinked, the
        /// incoming movie's file is merged into it, and the incoming row is deleted, so two files
        /// of one title end up as one movie with alternative locations. Otherwise the incoming
        /// movie itself is filled in. The method returns the movie that remains.
        /// </summary>
        public Movie UpdateMovie(Movie movie, Newtonsoft.Json.Linq.JObject jsonObject,bool saveAfterUpdate) {
            var imdbId = (string)jsonObject.SelectToken("imdbID");
            var existingMovie = Movies.FirstOrDefault(m => m.IMDBId == imdbId);
            var actualMovie = movie;
            if (existingMovie != null)
            {
                existingMovie.UpdateMovie(jsonObject);
                UnLinkMovie(existingMovie);
                LinkMovie(existingMovie, jsonObject);
                // An incoming movie without a file path adds no location, and the existing row's
                // path and index stay unchanged.
                if (!string.IsNullOrWhiteSpace(movie.FullPath))
                {
                    UpdateExistingMovie(existingMovie, movie);
                }
                // When the caller passed the existing row itself, deleting it would remove the
                // result, so deletion happens only for a different object.
                if (!ReferenceEquals(movie,existingMovie))
                {
                    DeleteMovie(movie);
                }
                existingMovie.Status = "Done";
                actualMovie = existingMovie;
            }
            else
            {
                UpdateNewMovie(jsonObject, imdbId, movie);
            }
            // LinkMovie already calls Save, so when TurnOffSaving is off, changes are written even
            // if saveAfterUpdate is false. This flag only controls the final Save.
            if (saveAfterUpdate)
            {
                Save();
            }
            return actualMovie;
        }

        /// <summary>
        /// While this is true, Save does nothing and changes stay pending in the context.
        /// </summary>
        private bool turnOffSaving = false;

        /// <summary>
        /// Setting false flushes everything pending through Save, so a batch can set true, add many
        /// files, and then set false for a single SaveChanges. Setting true writes nothing.
        /// </summary>
        public bool TurnOffSaving {
            get { return turnOffSaving; }
            set {
                turnOffSaving = value;
                if (!value)
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Single write point for the methods in this class. An exception from SaveChanges
        /// propagates to the caller.
        /// </summary>
        public void Save() {
            if (!TurnOffSaving)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// Fills a movie that no other row matches by IMDb id: fields from the JSON, the id itself
        /// and a cleared PosterImage. It then links the movie and marks it Done, which takes it off
        /// the Processing list.
        /// </summary>
        private void UpdateNewMovie(Newtonsoft.Json.Linq.JObject jsonObject, string imdbId, Movie movie) {
            movie.UpdateMovie(jsonObject);
            movie.IMDBId = imdbId;
            movie.PosterImage = null;

            LinkMovie(movie, jsonObject);
            movie.Status = "Done";
        }

        private void DeleteMovie(Movie movie) {
            // A detached movie has no rows to remove, so nothing is deleted.
            if (movie.EntityState == EntityState.Detached) return;
            UnLinkMovie(movie);
            // The dependent ProfileMovie and AlternativeLocation rows are deleted before the
            // movie. ToArray copies each collection first, because DeleteObject changes it during
            // the loop.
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
        /// Merges a scanned file into the row that owns the IMDb id. If that row has no path, it
        /// adopts the file, and a missing file gives size 0 with SizeText computed from 0. If the
        /// row has a different path that is not yet listed, the file becomes an alternative
        /// location; a path equal to the main one or to an existing location is ignored. Index is
        /// copied in every case.
        /// </summary>
        private void UpdateExistingMovie(Movie exisingMovie, Movie movie) {
            var movieFileInfo = new System.IO.FileInfo(movie.FullPath);
            if (string.IsNullOrWhiteSpace(exisingMovie.FullPath))
            {
                exisingMovie.FullPath = movie.FullPath;
                exisingMovie.FileName = movie.FileName;
                exisingMovie.Size = movieFileInfo.Exists ? movieFileInfo.Length : 0;
                exisingMovie.SizeText = Utility.GetFileSize((long)exisingMovie.Size.Value);
            }
            else if (exisingMovie.FullPath != movie.FullPath && !exisingMovie.AlternativeLocations.Any(l => l.Location == movie.FullPath))
            {
                AddAlternativeLocation(exisingMovie, movie.FullPath);
            }
            exisingMovie.Index = movie.Index;
        }

        /// <summary>
        /// Records another copy of a movie's file, and a missing file is stored with size 0. The
        /// new row joins the movie through the Movie reference and is written by the next Save.
        /// </summary>
        private void AddAlternativeLocation(Movie exisingMovie, string fullPath) {
            var fileInfo = new System.IO.FileInfo(fullPath);
            var alternativeLocation = new AlternativeLocation
                                                    {
                                                        Id = Guid.NewGuid().ToString(),
                                                        Movie = exisingMovie,
                                                        Location = fullPath,
                                                        Size = fileInfo.Exists ? fileInfo.Length : 0
                                                    };
            AlternativeLocations.AddObject(alternativeLocation);
        }

        /// <summary>
        /// Routes a path by Utility's file-type checks, and a path matching neither is ignored. The
        /// music check runs first, so a path both checks accept is added as music.
        /// </summary>
        public void AddFile(string fileName) {
            if (Utility.IsMusicFile(fileName))
            {
                AddMusicFile(fileName);
            }
            else if(Utility.IsMovieFile(fileName))
            {
                AddMovieFile(fileName);
            }
        }

        /// <summary>
        /// Paths already stored as a movie's main path are skipped. A file with the same name
        /// (ignoring case) and byte size as a known movie or one of its locations counts as another
        /// copy and is stored as an alternative location, even in a different folder. Otherwise a
        /// new Pending movie is created, subject to the size rule below.
        /// </summary>
        public void AddMovieFile(string fileName) {
            if (IsMovieFullPathAdded(fileName)) return;
            var existingMovie = GetExistingMovie(fileName);
            if (existingMovie != null)
            {
                AddAlternativeLocation(existingMovie, fileName);
            } else {
                var movie = CreateMovie(fileName);
                // Files under 100 MiB (Utility.MinMovieFileSize, 104,857,600 bytes) are not added as new
                // movies. A file of 700,000,000 bytes is kept and one of 50,000,000 is dropped.
                // Nothing is saved for a dropped file.
                if (movie.Size < Utility.MinMovieFileSize && movie.Size.HasValue) return;
                Movies.AddObject(movie);                
            }
            Save();
        }

        /// <summary>
        /// Movies.AsEnumerable loads every movie and compares them in memory, because
        /// IsSameMovieFile uses FileInfo and cannot be turned into a store query. A path that does
        /// not exist never matches.
        /// </summary>
        private Movie GetExistingMovie(string fileName) {
            var fileInfo = new System.IO.FileInfo(fileName);
            if (fileInfo.Exists)
            {
                return Movies.AsEnumerable().FirstOrDefault(movie => IsSameMovieFile(fileInfo, movie));
            }
            return null;
        }

        /// <summary>
        /// True when the movie's stored file name and size, or those of any of its alternative
        /// locations, equal the file's. For example, a file named Film.AVI of 700,000,000 bytes
        /// matches a movie stored as film.avi with size 700,000,000.
        /// </summary>
        private static bool IsSameMovieFile(System.IO.FileInfo fileInfo, Movie movie) {
            if (IsSameFileNameAndSize(fileInfo, movie.FileName, movie.Size))
            {
                return true;
            }
            if (movie.AlternativeLocations.Any(al => IsSameFileNameAndSize(fileInfo, System.IO.Path.GetFileName(al.Location), al.Size)))
            {
                return true;
            }
            return IsSameFileNameAndSize(fileInfo, movie.FileName, movie.Size);
        }

        /// <summary>
        /// A null size never matches. Names compare ordinally ignoring case, and the decimal size
        /// must equal the byte length exactly.
        /// </summary>
        private static bool IsSameFileNameAndSize(System.IO.FileInfo fileInfo, string fileName, decimal? size) {
            return size.HasValue && string.Compare(fileName, fileInfo.Name, StringComparison.OrdinalIgnoreCase) == 0
                   && size == fileInfo.Length;
        }

        /// <summary>
        /// Compares case-insensitively against each movie's main path only; alternative locations
        /// are not checked here.
        /// </summary>
        public bool IsMovieFullPathAdded(string fileName) {
            return Movies.Any(o => string.Compare(o.FullPath, fileName, StringComparison.InvariantCultureIgnoreCase) == 0);
        }



        /// <summary>
        /// Recomputes the counts shown in the list item titles, each as "Label (n)", counting only
        /// movies whose CanShow accepts the drives filter. With three visible failed movies, the
        /// Failed item reads Failed (3). Titles change in memory only, since nothing here calls
        /// Save. The returned processing sequence is lazy, so each enumeration queries the store
        /// again.
        /// </summary>
        public IEnumerable<Movie> UpdateTitles(bool showDrivesMoviesOnly, Profile selectedProfile) {
            var processingMovies = UpdateProcessingTitle(showDrivesMoviesOnly);
            UpdateFailedTitle(showDrivesMoviesOnly);
            UpdateNewMovieTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateFevoriteMovieTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateWatchedMovieTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateWishListTitle(showDrivesMoviesOnly, selectedProfile);
            UpdateRecommendedMovieTitle(showDrivesMoviesOnly, selectedProfile);
            var imdbMustWatch = GetOrCreateFixedLibraryItem("IMDbMustWatchList");
            // The Must Watch count walks the item's own Movies collection rather than a
            // per-profile query.
            imdbMustWatch.Title = string.Format("Must Watch ({0})", imdbMustWatch.Movies.Where(m => m.CanShow(showDrivesMoviesOnly)).Count());

            return processingMovies;
        }

        /// <summary>
        /// Each Update…Title method fetches its fixed item by id, creating it if needed, and
        /// overwrites the whole title, so the label set when the item was seeded is replaced.
        /// </summary>
        public void UpdateRecommendedMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile) {
            var recommendedMovieLibrary = GetOrCreateFixedLibraryItem("RecommendedMovieLibrary");
            recommendedMovieLibrary.Title =
                string.Format("Recommended ({0})",
                              GetRecommendedMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).Count());
        }

        public void UpdateWishListTitle(bool showDrivesMoviesOnly, Profile selectedProfile) {
            var wishListLibrary = GetOrCreateFixedLibraryItem("WishListLibrary");
            wishListLibrary.Title = string.Format("Wish List ({0})",
                                                  GetWishListMovie(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).
                                                      Count());
        }

        public void UpdateWatchedMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile) {
            var watchedMovieLibrary = GetOrCreateFixedLibraryItem("WatchListLibrary");

            watchedMovieLibrary.Title = string.Format("Watched ({0})",
                                               GetWatchedMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).
                                                   Count());
        }

        /// <summary>
        /// The Favorite count covers the profile's records with Star above 0.
        /// </summary>
        public void UpdateFevoriteMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile) {
            var favoriteMovieLibrary = GetOrCreateFixedLibraryItem("StaredMovieLibrary");
            favoriteMovieLibrary.Title = string.Format("Favorite ({0})",
                                               GetStarMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).Count
                                                   ());
        }

        public void UpdateNewMovieTitle(bool showDrivesMoviesOnly, Profile selectedProfile) {
            var newMovieLibrary = GetOrCreateFixedLibraryItem("UnreadMovieLibrary");
            newMovieLibrary.Title = string.Format("New ({0})",
                                                  GetNewMovies(selectedProfile).Where(m => m.CanShow(showDrivesMoviesOnly)).
                                                      Count());
        }

        public void UpdateFailedTitle(bool showDrivesMoviesOnly) {
            var failedLibrary = GetOrCreateFixedLibraryItem("FailedLibrary");
            failedLibrary.Title = string.Format("Failed ({0})",
                                                GetFailedMovies().Where(m => m.CanShow(showDrivesMoviesOnly)).Count());

        }

        /// <summary>
        /// Count enumerates the filtered query once, and the caller receives the same unevaluated
        /// sequence.
        /// </summary>
        public IEnumerable<Movie> UpdateProcessingTitle(bool showDrivesMoviesOnly) {
            var processingLibrary = GetOrCreateFixedLibraryItem("ProcessingLibrary");
            var processingMovies = GetProcessingMovies().Where(m => m.CanShow(showDrivesMoviesOnly));
            processingLibrary.Title = string.Format("Processing ({0})",
                                             processingMovies.Count());
            return processingMovies;
        }

        /// <summary>
        /// Counts only unwatched movies the profile has a positive recommendation for, strongest first.
        /// </summary>
        public IEnumerable<Movie> GetRecommendedMovies(Profile selectedProfile) {
            // ToList runs before OrderBy because IndexOf cannot be translated to SQL, so the order
            // comes from each id's position in profileMovieIds. With ids [B, A] from
            // recommendations 9 and 4, movie B is returned before A even if the store returns A
            // first.
            var profileMovieIds = selectedProfile.ProfileMovies.Where(pm => !pm.Watched && pm.Recommendation > 0).OrderByDescending(pm => pm.Recommendation).Select(pm => pm.MovieId).ToList();
            return Movies.Where(m => profileMovieIds.Contains(m.Id)).ToList().OrderBy(m => profileMovieIds.IndexOf(m.Id));
        }

        /// <summary>
        /// New movies start as Pending (see CreateMovie) and leave this list once UpdateMovie sets
        /// Done.
        /// </summary>
        public IEnumerable<Movie> GetProcessingMovies() {
            return Movies
                .Where(m => 
                    m.Status == "Pending" 
                    || m.Status == "Processing");
        }

        /// <summary>
        /// Builds an unsaved Pending movie stamped with the local current time, which
        /// GetRecentlyAddedMovies compares against. The file must exist, because FileInfo.Length
        /// throws otherwise.
        /// </summary>
        private static Movie CreateMovie(string fileName) {
            var fileInfo = new System.IO.FileInfo(fileName);
            return new Movie
                            {
                                Id = Guid.NewGuid().ToString(),
                                FileName = fileInfo.Name,
                                FullPath = fileName,
                                Size = fileInfo.Length,
                                SizeText = Utility.GetFileSize(fileInfo.Length),
                                CreateDate = DateTime.Now,
                                Status = "Pending",
                                WeightedRating = 0
                            };
        }

        /// <summary>
        /// Skips paths already stored, compared case-insensitively. The new music is attached to
        /// the Last Imported Music item, but nothing is saved and no tags are read here;
        /// UpdateTagAndLink fills the tags.
        /// </summary>
        public void AddMusicFile(string fileName) {
            if (IsMusicFileAdded(fileName))
            {
                return;
            }
            var music = CreateMusic(fileName);
            Musics.AddObject(music);
            AddMusicToLibrary(music, GetOrCreateFixedLibraryItem("Last Imported Music"));
        }

        /// <summary>
        /// The order matters: tags are read first, so LinkMusic files the music under the new
        /// genre, artist, album and composer values. LinkMusic then saves.
        /// </summary>
        public void UpdateTagAndLink(Music music) {
            UpdateTags(music);
            UnlinkMusic(music);
            LinkMusic(music);
        }

        /// <summary>
        /// Matches case-insensitively on the full path.
        /// </summary>
        public bool IsMusicFileAdded(string fileName) {
            return Musics.Any(o => string.Compare(o.FullPath, fileName, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Rebuilds a movie's library links from its JSON record. The comma-separated Genre,
        /// Director, Writer and Actors values each become a child item of their fixed root. Rated
        /// and Year come from the entity fields and are added when present.
        /// Movie.UpdateLibraryInformation then runs and the context saves. Each of the four tokens
        /// must be present as a string, because a missing one leaves the value null and Split
        /// throws.
        /// </summary>
        public void LinkMovie(Movie movie, Newtonsoft.Json.Linq.JObject jsonObject) {
            UnLinkMovie(movie);
            AddMovieToLibrary(jsonObject, movie, "Genre", "MovieGenreLibrary", "Movie Genre");
            AddMovieToLibrary(jsonObject, movie, "Director", "DirectorLibrary", "Director");
            AddMovieToLibrary(jsonObject, movie, "Writer", "WriterLibrary", "Writer");
            AddMovieToLibrary(jsonObject, movie, "Actors", "ActorLibrary", "Actor");
            if (!string.IsNullOrWhiteSpace(movie.Rated))
            {
                AddMovieToLibrary(movie.Rated, "RatedLibrary", "Rated", movie);
            }
            if (movie.Year != null)
            {
                AddMovieToLibrary(movie.Year.ToString(), "YearLibrary", "Year", movie);
            }
            movie.UpdateLibraryInformation();
            Save();
        }

        /// <summary>
        /// Removes the movie from every library item it belongs to, including list items such as
        /// the Must Watch list. The items themselves remain even when left empty, unlike in
        /// UnlinkMusic.
        /// </summary>
        private static void UnLinkMovie(Movie movie) {
            foreach (var library in movie.LibraryItems.ToArray())
            {
                library.Movies.Remove(movie);
            }
        }

        /// <summary>
        /// Example: a Genre of "Drama, Crime " splits on commas and trims spaces, giving Drama and
        /// Crime. An empty part, such as the one after the comma in "Drama,", becomes Unknown
        /// through GetTitle.
        /// </summary>
        private void AddMovieToLibrary(Newtonsoft.Json.Linq.JObject jsonObject, Movie movie, string tokenName, string parentLibraryType, string libraryItemType) {
            var tokenValue = (string)jsonObject.SelectToken(tokenName);
            var names = tokenValue.Split(new[] { ',' });
            foreach (var name in names.Select(s => s.Trim(' ')))
            {
                AddMovieToLibrary(name, parentLibraryType, libraryItemType, movie);
            }
        }

        /// <summary>
        /// Finds or creates the child with this title under the given root, matched ignoring case,
        /// and adds the movie once; the Contains check prevents a duplicate link.
        /// </summary>
        public void AddMovieToLibrary(string title, string parentLibraryType,string libraryItemType, Movie movie) {
            var actualTitle = GetTitle(title);
            var library = CreateLibraryItem(GetOrCreateFixedLibraryItem(parentLibraryType), actualTitle, libraryItemType, null);            
            if (library.Movies.Contains(movie)) return;
            library.Movies.Add(movie);
        }

        /// <summary>
        /// Each field becomes a child item under the root that GetParentType gives for its type,
        /// and blank fields go under Unknown. Items are created and saved as needed, and the final
        /// Save writes the links.
        /// </summary>
        public void LinkMusic(Music music) {
            AddToLibrary(music, music.Genre, "Genre");
            AddToLibrary(music, music.Artist, "Artist");
            AddToLibrary(music, music.Album, "Album");
            AddToLibrary(music, music.Composer, "Composer");
            Save();
        }

        private void AddToLibrary(Music music, string title, string type) {
            var actualTitle = GetTitle(title);            
            var library = CreateLibraryItem(
                GetOrCreateFixedLibraryItem(
                    Constants.LibraryItemType.GetParentType(type)), actualTitle, type, null);
            AddMusicToLibrary(music, library);
        }

        /// <summary>
        /// Playlist items are skipped, so playlists keep the music. Every other item drops the link
        /// on both sides, is deleted when no music remains, and a Save runs after each item.
        /// ToArray copies the list because it changes during the loop.
        /// </summary>
        public void UnlinkMusic(Music music) {
            foreach (var library in music.LibraryItems.Where(
                        o => o.Type != "Playlist").ToArray())
            {
                music.LibraryItems.Remove(library);
                library.Musics.Remove(music);
                if (library.Musics.Count == 0)
                {
                    RemoveLibraryItem(library);
                }                
                Save();
            }
        }

        /// <summary>
        /// Clears every relationship of the item (music, movies, parents and children) before
        /// DeleteObject, so no link row refers to the deleted item. Children are only detached, not
        /// deleted.
        /// </summary>
        public void RemoveLibraryItem(LibraryItem libraryItem) {
            foreach (var music in libraryItem.Musics.ToArray())
            {
                libraryItem.Musics.Remove(music);
            }
            foreach (var movie in libraryItem.Movies.ToArray())
            {
                libraryItem.Movies.Remove(movie);
            }
            foreach (var parentLibraryItem in libraryItem.Parents.ToArray())
            {
                parentLibraryItem.Children.Remove(libraryItem);
            }
            foreach (var childLibraryItem in libraryItem.Children.ToArray())
            {
                childLibraryItem.Parents.Remove(libraryItem);
            }
            LibraryItems.DeleteObject(libraryItem);
        }

        /// <summary>
        /// Example: "  Jazz " becomes "Jazz", while null or "   " becomes Unknown.
        /// </summary>
        private static string GetTitle(string title) {
            return !string.IsNullOrWhiteSpace(title)
                                          ? title.Trim()
                                          : Unknown;
        }

        /// <summary>
        /// The guard keeps the same music from being added to one item twice.
        /// </summary>
        private void AddMusicToLibrary(Music music, LibraryItem libraryItem) {
            if (!libraryItem.Musics.Contains(music))
            {
                libraryItem.Musics.Add(music);
            }
        }

        /// <summary>
        /// Searches the parent's loaded children for a case-insensitive title match, so "rock"
        /// reuses an existing "Rock". A new child gets Index -1, marks the parent as having
        /// children, and is saved at once so that later store queries can find it. mainLibraryType,
        /// when given, also files the child under a second fixed parent; the callers shown pass
        /// null.
        /// </summary>
        private LibraryItem CreateLibraryItem(LibraryItem parent, string title, string childType, string mainLibraryType) {
            var library = parent.Children.FirstOrDefault(a => string.Compare(a.Title, title, true) == 0);
            if (library == null)
            {
                library = new LibraryItem
                                {
                                    Id = Guid.NewGuid().ToString(),
                                    Title = title,
                                    Type = childType,
                                    Index = -1,
                                    HasChildren = false
                                };
                parent.Children.Add(library);
                parent.HasChildren = true;
                if (mainLibraryType != null)
                {
                    var mainLibrary = GetOrCreateFixedLibraryItem(mainLibraryType);
                    mainLibrary.Children.Add(library);
                    mainLibrary.HasChildren = true;
                }
                LibraryItems.AddObject(library);
                Save();
            }
            return library;
        }

        /// <summary>
        /// Public entry point that creates an item with a fresh GUID id and Index -1. If an item
        /// with the same type and title (ignoring case) exists, that item is returned instead.
        /// </summary>
        public LibraryItem CreateLibraryItem(string type, string title) {
            return CreateLibraryItem(Guid.NewGuid().ToString(), type, title, -1);
        }

        /// <summary>
        /// Matches on type plus title, not on id, so an existing item keeps its id and index. A new
        /// item of a non-root type is placed under its fixed parent through Parents and saved at
        /// once.
        /// </summary>
        private LibraryItem CreateLibraryItem(string id, string type, string title, int index) {            
            var library = LibraryItems
                .FirstOrDefault(o => o.Type == type && string.Compare(o.Title, title, true) == 0);
            if (library == null)
            {
                library = new LibraryItem
                              {
                                  Id = id,
                                  Title = title,
                                  Type = type,
                                  Index = index,
                                  HasChildren = false
                              };
                
                if (!Constants.LibraryItemType.IsRootItem(type))
                {
                    var parent = GetOrCreateFixedLibraryItem(Constants.LibraryItemType.GetParentType(type));
                    library.Parents.Add(parent);
                    parent.HasChildren = true;
                }
                LibraryItems.AddObject(library);
                Save();
            }
            return library;
        }

        /// <summary>
        /// Matches on type alone, so at most one item per type is kept. When an item is found, only
        /// its Index is updated to the given value and saved.
        /// </summary>
        private void CreateLibraryItemForType(string id, string type, string title, int index) {
            var library = LibraryItems
                .FirstOrDefault(o => o.Type == type);
            if (library == null)
            {
                library = new LibraryItem
                {
                    Id = id,
                    Title = title,
                    Type = type,
                    Index = index,
                    HasChildren = false
                };

                if (!Constants.LibraryItemType.IsRootItem(type))
                {
                    var parent = GetOrCreateFixedLibraryItem(Constants.LibraryItemType.GetParentType(type));
                    library.Parents.Add(parent);
                    parent.HasChildren = true;
                }
                LibraryItems.AddObject(library);
                Save();
            }
            else
            {
                library.Index = index;
                Save();
            }
        }

        /// <summary>
        /// Fixed items are keyed by an Id equal to the type string. A missing one is created with
        /// that string as id, title and type and with Index -1, added without saving, and linked
        /// under its parent. The parent is fetched or created the same way, recursively, up to a
        /// root type. Playlist items hang under the item with id Playlist.
        /// </summary>
        public LibraryItem GetOrCreateFixedLibraryItem(string type) {
            var library = LibraryItems.FirstOrDefault(o => o.Id == type);
            if (library == null)
            {
                library = new LibraryItem
                              {
                                  Id = type,
                                  Title = type,
                                  Type = type,
                                  Index = -1,
                                  HasChildren = false
                              };

                LibraryItems.AddObject(library);
                if (!Constants.LibraryItemType.IsRootItem(type))
                {
                    var parentLibrary = GetOrCreateFixedLibraryItem(type == "Playlist"
                                                                        ? "Playlist"
                                                                        : Constants.LibraryItemType.GetParentType(type));
                    parentLibrary.Children.Add(library);
                    parentLibrary.HasChildren = true;
                }
            }
            return library;
        }

        /// <summary>
        /// Same lookup without creation; it returns null when no item has that id.
        /// </summary>
        public LibraryItem GetFixedLibraryItem(string type) {
            return LibraryItems.FirstOrDefault(o => o.Id == type);
        }

        /// <summary>
        /// Must run before a context opens the database. DataDirectory is set in the AppDomain, so
        /// a connection string containing |DataDirectory| resolves to the app data folder. A
        /// missing database file is copied from the embedded resource and no update script runs for
        /// it. An existing file is checked for CurrentVersion and patched when that version is
        /// missing.
        /// </summary>
        public static void UpdateDatabase() {
            var dataDirectory = Helper.SystemHelper.GetAppDataLocation();
            System.AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
            if (!System.IO.File.Exists(System.IO.Path.Combine(dataDirectory, "MediaAssistantDb.s3db")))
            {
                ResourceHelper.CopyEmbededResource("MediaAssistant.DAL.MediaAssistantDb.s3db",
                                                   System.IO.Path.Combine(dataDirectory, "MediaAssistantDb.s3db"));
            } else {
                IsUpdatedVersion = IsDatabaseUpdatedVersion();
                if(!IsUpdatedVersion) RunUpdateScript();
            }
        }

        /// <summary>
        /// Returns an unopened connection that the caller opens and closes. The path is quoted so
        /// that folders with spaces work.
        /// </summary>
        private static System.Data.SQLite.SQLiteConnection GetSqLiteConnection() {
            var connectionString = string.Format(@"data source=""{0}""",
                                                 System.IO.Path.Combine(Helper.SystemHelper.GetAppDataLocation(), "MediaAssistantDb.s3db"));
            return new System.Data.SQLite.SQLiteConnection(connectionString);
        }

        /// <summary>
        /// True when at least one DBUpdate row carries CurrentVersion. Any failure, such as a
        /// missing table, returns false, which makes UpdateDatabase run the script. The connection
        /// is closed in finally on every path.
        /// </summary>
        private static bool IsDatabaseUpdatedVersion() {
            var sqLiteConnection = GetSqLiteConnection();
            try
            {
                sqLiteConnection.Open();
                var sqLiteCommand = new System.Data.SQLite.SQLiteCommand(string.Format(@"Select * from DBUpdate where Version='{0}'", CurrentVersion), sqLiteConnection);

                return sqLiteCommand.ExecuteReader().Read();
            }
            catch
            {
                return false;
            }
            finally
            {
                sqLiteConnection.Close();
            }
        }

        /// <summary>
        /// Splits the embedded script on every ';' and runs each part on its own, skipping parts
        /// shorter than five characters. A statement that fails, for example because its change
        /// already exists, is ignored, so the statements after it still run. The script therefore
        /// must not contain a ';' inside a statement.
        /// </summary>
        private static void RunUpdateScript() {
            var sqLiteConnection = GetSqLiteConnection();
            try
            {
                sqLiteConnection.Open();
                var script = GetUpdateScript();
                var scripts = script.Split(";".ToCharArray()).Where(s => !string.IsNullOrWhiteSpace(s));
                foreach (var scriptStatement in scripts)
                {
                    if (scriptStatement.Length < 5) continue;
                    try
                    {
                        var sqLiteCommand = new System.Data.SQLite.SQLiteCommand(scriptStatement, sqLiteConnection);
                        sqLiteCommand.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                sqLiteConnection.Close();
            }
        }

        /// <summary>
        /// Reads the script text from a resource embedded in this assembly.
        /// </summary>
        private static string GetUpdateScript() {
            return ResourceHelper.ReadText("MediaAssistant.DAL.DBUpdateScript.UpdateScript.sql");
        }

        /// <summary>
        /// Builds a SQL Server Express user-instance string that attaches MediaAssistantDB.mdf from
        /// the same app data folder. It does not point at the SQLite file used by the other
        /// connection helpers.
        /// </summary>
        public static string GetConnectionString() {
            return string.Format(@"Data Source=.\SQLEXPRESS;AttachDbFilename=""{0}"";Integrated Security=True;Connect Timeout=30;User Instance=True",
                                System.IO.Path.Combine(Helper.SystemHelper.GetAppDataLocation(), "MediaAssistantDB.mdf"));
        }

        /// <summary>
        /// A null movie returns null. Otherwise the profile's record for the movie, matched by
        /// MovieId in the loaded collection, is returned, or created and saved at once.
        /// </summary>
        public ProfileMovie GetOrCreateProfileMovie(Movie movie, Profile selectedProfile) {
            if (movie == null)
            {
                return null;
            }
            var profileMovie = selectedProfile.ProfileMovies
                .FirstOrDefault(pm => pm.MovieId == movie.Id);
            if (profileMovie == null)
            {
                profileMovie = new ProfileMovie {Movie = movie, Profile = selectedProfile};
                ProfileMovies.AddObject(profileMovie);
                Save();
            }
            return profileMovie;
        }

        /// <summary>
        /// Loads every movie with ToArray and filters in memory, because GetProfileMovie and
        /// IsNewMovie are plain methods that the store cannot run. Only movies with a file path
        /// count, and a movie with no record for the profile counts as new.
        /// </summary>
        public IEnumerable<Movie> GetNewMovies(Profile selectedProfile) {
            return Movies.ToArray().Where(m => m.FullPath != null)
                .Select(movie =>
                        new
                            {
                                movie,
                                profileMovie = movie.GetProfileMovie(selectedProfile)
                            })
                .Where(a => a.profileMovie == null || a.profileMovie.IsNewMovie())
                .Select(a => a.movie).ToList();
        }

        /// <summary>
        /// Uses the same in-memory pattern: only movies with a profile record that
        /// IsRecentlyPlayedMovie accepts are returned, with the most recent LastPlayed first.
        /// </summary>
        public IEnumerable<Movie> GetRecentlyPlayedMovies(Profile profile) {
            return Movies.ToArray().Where(m => m.FullPath != null)
                .Select(movie =>
                        new { movie, profileMovie = movie.GetProfileMovie(profile) })
                .Where(a => a.profileMovie != null && a.profileMovie.IsRecentlyPlayedMovie()).OrderByDescending(
                     a => a.profileMovie.LastPlayed)
                .Select(a => a.movie).ToList();
        }

        /// <summary>
        /// The watched ids are read from the profile's loaded records, and one store query then
        /// fetches those movies. Each returned movie gets Watched set to true in memory, and this
        /// method never sets it back to false.
        /// </summary>
        public IEnumerable<Movie> GetWatchedMovies(Profile selectedProfile) {
            var profileMovieIds =
                selectedProfile.ProfileMovies.Where(pm => pm.Watched).Select(
                    pm => pm.MovieId).ToList();
            var movies = new List<Movie>();
            foreach(var movie in Movies.Where(m => profileMovieIds.Contains(m.Id))) {
                movie.Watched = true;
                movies.Add(movie);
            }
            return movies;
        }

        /// <summary>
        /// Same pattern for wish-list records, setting IsInWishList on each returned movie.
        /// </summary>
        public IEnumerable<Movie> GetWishListMovie(Profile selectedProfile) {
            var profileMovieIds =
                selectedProfile.ProfileMovies.Where(
                    pm => pm.IsInWishList).Select(
                        pm => pm.MovieId).ToList();
            var movies = new List<Movie>();
            foreach(var movie in Movies.Where(m => profileMovieIds.Contains(m.Id))) {
                movie.IsInWishList = true;
                movies.Add(movie);
            }
            return movies;
        }

        /// <summary>
        /// Same pattern for records with Star above 0, setting IsStarred on each returned movie.
        /// </summary>
        public IEnumerable<Movie> GetStarMovies(Profile selectedProfile) {
            var profileMovieIds =
                selectedProfile.ProfileMovies.Where(pm => pm.Star > 0).Select(
                    pm => pm.MovieId).ToList();
            var movies = new List<Movie>();
            foreach (var movie in Movies.Where(m => profileMovieIds.Contains(m.Id)))
            {
                movie.IsStarred = true;
                movies.Add(movie);
            }
            return movies;
        }

        /// <summary>
        /// Returned as an unevaluated store query, so the filter runs again on each enumeration.
        /// </summary>
        public IEnumerable<Movie> GetFailedMovies() {
            return Movies.Where(m => m.Status == "Failed");
        }

        /// <summary>
        /// Answers from the RecommendedMovies table when rows exist for the exact title. Otherwise
        /// it calls the web service, stores each returned name (or the RecommendationNotFound
        /// marker) with a Save per row, and returns the list. A blank title gives an empty array,
        /// as does a failure in fetching or parsing, which stores nothing. The cached path returns
        /// a lazy query, and the marker can come back as a title.
        /// </summary>
        public IEnumerable<string> GetRecommendedMovieTitles(string movieTitle) {
            if (string.IsNullOrWhiteSpace(movieTitle))
            {
                return new string[0];
            }
            try
            {
                var recommendations = RecommendedMovies.Where(m => m.QueryTitle == movieTitle);
                if (recommendations.Any())
                {
                    return recommendations.Select(m => m.RecommendedMovieTitle);
                }
                // The title is escaped for the query string, so "The Matrix" is sent as "The%20Matrix".
                var content = Helper.WebRequestHelper.GetContent(string.Format(URL, Uri.EscapeDataString(movieTitle)));
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(content);
                // The reply must contain Similar and Results. A missing Similar key makes the
                // indexer return null, and the next index throws, which ends in the catch with an
                // empty result.
                var tokenResults = jObject["Similar"]["Results"];
                var newRecommendedTitles = tokenResults.Select(token => (string)token.SelectToken("Name")).Where(name => !string.IsNullOrWhiteSpace(name)).ToList();
                if (newRecommendedTitles.Count == 0)
                {
                    newRecommendedTitles.Add(RecommendationNotFound);
                }
                foreach (var recommendedTitle in newRecommendedTitles)
                {
                    AddRecommendation(movieTitle, recommendedTitle);
                }
                return newRecommendedTitles;
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Each recommendation gets its own GUID row and is saved at once unless saving is turned
        /// off.
        /// </summary>
        private void AddRecommendation(string movieTitle, string recommendedTitle) {
            var recomendedMovie = new RecommendedMovie()
                                     {
                                         Id = Guid.NewGuid().ToString(), QueryTitle = movieTitle,
                                         RecommendedMovieTitle = recommendedTitle
                                     };
            RecommendedMovies.AddObject(recomendedMovie);
            Save();
        }

        /// <summary>
        /// Adds an already built movie and saves it, with no duplicate check by path or IMDb id.
        /// </summary>
        public void AddMovie(Movie movie) {
            Movies.AddObject(movie);
            Save();
        }

        /// <summary>
        /// Checks by Type, and both CreateLibraryItemForType and GetOrCreateFixedLibraryItem create
        /// that item with the type "IMDbMustWatchList".
        /// </summary>
        public bool IsIMDb250WishListExists() {
            return LibraryItems.Any(o => o.Type == "IMDbMustWatchList");
        }

        /// <summary>
        /// The cutoff is 30 days before the current local time, which matches the DateTime.Now
        /// stamp that CreateMovie sets. A movie created 29 days ago is included, and one created 31
        /// days ago is not.
        /// </summary>
        public List<Movie> GetRecentlyAddedMovies(Profile selectedProfile) {
            var lastDate = DateTime.Now.Subtract(TimeSpan.FromDays(30));
            return Movies.Where(m => m.CreateDate > lastDate).ToList();
        }

    }
}
