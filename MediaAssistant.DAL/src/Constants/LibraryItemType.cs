/*
 * Constant strings name the node types of a media library tree, which has a movie branch and a
 * music branch, and static switch predicates classify them. GetParentType goes one level up, so
 * calling it again and again climbs from a leaf to a grouping library, then to a root, and then
 * gives an empty string. IsRootItem, CanHaveChildren and IsLastParent split the groupings into
 * roots, last parents and lists that have no children. The movie-versus-music checks, IsMovieItem
 * and IsMusicItem, each cover every constant of their branch except the display strings that
 * contain spaces.
 */
namespace MediaAssistant.DAL.Constants
{
	/// <summary>
	/// This class contains constant strings which determine the type of a LibraryItem  
	/// (ArtistLibrary, Artist, Album, ...)
	/// </summary>
	public class LibraryItemType
	{
		/// <summary>
		/// These movie lists each map to MovieLibrary in GetParentType, and CanHaveChildren returns
		/// false for all of them.
		/// </summary>
		public const string RecentlyAddedMovieLibrary = "RecentlyAddedMovieLibrary";
		public const string IMDbMustWatchList = "IMDbMustWatchList";
		public const string WishListLibrary = "WishListLibrary";
		public const string FailedLibrary = "FailedLibrary";
		public const string StaredMovieLibrary = "StaredMovieLibrary";
		public const string RecommendedMovieLibrary = "RecommendedMovieLibrary";
		public const string UnreadMovieLibrary = "UnreadMovieLibrary";
		public const string RecentlyPlayedMovieLibrary = "RecentlyPlayedMovieLibrary";
		public const string ProcessingLibrary = "ProcessingLibrary";
		/// <summary>
		/// These are movie leaves, so IsMovieLeaf returns true for them. The value of MovieGenre
		/// contains a space, unlike MovieGenreLibrary.
		/// </summary>
		public const string Year = "Year";
		public const string Rated = "Rated";
		public const string Actor = "Actor";
		public const string Writer = "Writer";
		public const string Director = "Director";
		public const string MovieGenre = "Movie Genre";

		/// <summary>
		/// WatchListLibrary maps to MovieLibrary like the other three. Unlike them, it is neither a
		/// parent nor a last parent.
		/// </summary>
		public const string RatedLibrary = "RatedLibrary";
		public const string WatchListLibrary = "WatchListLibrary";
		public const string YearLibrary = "YearLibrary";
		public const string MovieGenreLibrary = "MovieGenreLibrary";

		/// <summary>
		/// Each of these groupings is a last parent whose own parent is MovieLibrary.
		/// </summary>
		public const string WriterLibrary = "WriterLibrary";
		public const string ActorLibrary = "ActorLibrary";
		public const string DirectorLibrary= "DirectorLibrary";

		/// <summary>
		/// This is a root. GetParentType returns an empty string for it.
		/// </summary>
		public const string MovieLibrary = "MovieLibrary";

		/// <summary>
		/// These values are display text with spaces, and no predicate in this class lists them, so
		/// each predicate returns false or an empty string for them.
		/// </summary>
		public const string NowPlayingPlaylist = "Now Playing";
		public const string LastImportedPlaylist = "Last Imported Music";
		/// <summary>
		/// These are music leaves. Each maps to its matching grouping, for example Album maps to
		/// AlbumLibrary.
		/// </summary>
		public const string Playlist = "Playlist";
		public const string Genre = "Genre";
		public const string Album = "Album";
		public const string Artist = "Artist";

		/// <summary>
		/// PlayListLibrary is both a root and a last parent. GetParentType does not list it, so it
		/// returns an empty string for it.
		/// </summary>
		public const string GenreLibrary = "GenreLibrary";
		public const string AlbumLibrary = "AlbumLibrary";
		public const string ArtistLibrary = "ArtistLibrary";
		public const string MusicLibrary = "MusicLibrary";
		public const string PlayListLibrary = "PlayListLibrary";
		public const string ComposerLibrary = "ComposerLibrary";
		public const string Composer = "Composer";

		/// <summary>
		/// The amount of LibraryItems that need to be displayed at the root level.
		/// </summary>
		public const int RootItemsCount = 3;

		/// <summary>
		/// The type of a Music item
		/// </summary>
		public const string MusicType = "Music";

		/// <summary>
		/// The type of a Movie item
		/// </summary>
		public const string MovieType = "Movie";
		
		/// <summary>
		/// Returns true for exactly the three roots, and RootItemsCount matches that count. The
		/// switch compares strings ordinally and is case-sensitive, and a null falls to the default
		/// branch.
		/// </summary>
		public static bool IsRootItem(string type)
		{
			switch (type)
			{
				case MovieLibrary:					
				case MusicLibrary:
				case PlayListLibrary:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns true for the six movie leaves. For example, Actor goes to ActorLibrary and then
		/// to MovieLibrary.
		/// </summary>
		public static bool IsMovieLeaf(string type)
		{
			switch (type)
			{
				case Actor:
				case Director:
				case Writer:
				case Rated:
				case Year:
				case MovieGenre:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Example: Composer gives ComposerLibrary, then MusicLibrary, then an empty string.
		/// </summary>
		public static string GetParentType(string type)
		{
			switch (type)
			{
				case Album: 
					return AlbumLibrary;
				case Artist:
					return ArtistLibrary;
				case Genre:
					return GenreLibrary;
				case Playlist:
					return PlayListLibrary;
				case Composer:
					return ComposerLibrary;

				// PlayListLibrary is missing from this group on purpose, because it sits at the
				// root.
				case AlbumLibrary:
				case ArtistLibrary:
				case GenreLibrary:
				case ComposerLibrary:
					return MusicLibrary;
				
				case DirectorLibrary:
				case ActorLibrary:
				case WriterLibrary:
				case MovieGenreLibrary:
				case RatedLibrary:
				case YearLibrary:
				case WatchListLibrary:
				case ProcessingLibrary:
				case FailedLibrary:
				case UnreadMovieLibrary:
				case StaredMovieLibrary:
				case RecommendedMovieLibrary:
				case WishListLibrary:
				case IMDbMustWatchList:
				case RecentlyPlayedMovieLibrary:
				case RecentlyAddedMovieLibrary:
					return MovieLibrary;
				
					
				
				case MovieGenre:
					return MovieGenreLibrary;
				case Director:
					return DirectorLibrary;
				case Writer:
					return WriterLibrary;
				case Actor:
					return ActorLibrary;
				case Rated:
					return RatedLibrary;
				case Year:
					return YearLibrary;
				// The two roots, MovieLibrary and MusicLibrary, and any unknown string or null all
				// come here.
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns true for every music leaf, every music grouping and both music roots.
		/// </summary>
		public static bool IsMusicItem(string type)
		{
			switch (type)
			{
				case Album:
				case Artist:
				case Genre:
				case Playlist:
				case Composer:
				case AlbumLibrary:
				case ArtistLibrary:
				case GenreLibrary:
				case ComposerLibrary:
				case MusicLibrary:
				case PlayListLibrary:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns true for every movie constant, whether it is a leaf, a grouping, a list or the
		/// root.
		/// </summary>
		public static bool IsMovieItem(string type)
		{
			switch (type)
			{
				case UnreadMovieLibrary:
				case DirectorLibrary:
				case ActorLibrary:
				case WriterLibrary:
				case MovieGenreLibrary:
				case YearLibrary:
				case RatedLibrary:
				case WatchListLibrary:
				case ProcessingLibrary:
				case FailedLibrary:
				case StaredMovieLibrary:
				case RecommendedMovieLibrary:
				case WishListLibrary:
				case MovieLibrary:
				case MovieGenre:
				case Director:
				case Writer:
				case Actor:
				case Rated:
				case Year:
				case IMDbMustWatchList:
				case RecentlyPlayedMovieLibrary:
				case RecentlyAddedMovieLibrary:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns true for the two roots and for every grouping. Movie lists and leaves return
		/// false.
		/// </summary>
		public static bool CanHaveChildren(string type)
		{
			switch (type)
			{
				case MovieLibrary:
				case DirectorLibrary:
				case ActorLibrary:
				case WriterLibrary:
				case MovieGenreLibrary:
				case YearLibrary:
				case RatedLibrary:
				case MusicLibrary:
				case AlbumLibrary:
				case ArtistLibrary:
				case GenreLibrary:
				case ComposerLibrary:
				case PlayListLibrary:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the same set as CanHaveChildren, minus MovieLibrary and MusicLibrary.
		/// </summary>
		public static bool IsLastParent(string type)
		{
			switch (type)
			{
				case DirectorLibrary:
				case ActorLibrary:
				case WriterLibrary:
				case MovieGenreLibrary:
				case YearLibrary:
				case RatedLibrary:
				case AlbumLibrary:
				case ArtistLibrary:
				case GenreLibrary:
				case ComposerLibrary:
				case PlayListLibrary:
					return true;
				default:
					return false;
			}
		}
	}
}
