/*
 * Persists user settings in the registry and turns them back into typed values on read. Each
 * property's getter calls GetValue with its own value name and default, and each setter calls
 * SetValue. Every read and write opens and closes the key anew, so nothing is cached between calls
 * and a change made elsewhere shows on the next read.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace MediaAssistant.Helper
{
    /// <summary>
    /// Settings of the current user, kept as strings under HKEY_CURRENT_USER\Software\Media Assistant.
    /// A value not written yet reads as its default.
    /// </summary>
    public static class RegistryHelper
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; changing it makes every setting read its default again,
        /// since the saved values stay under the old path.
        /// </summary>
        private const string KeyName = @"Software\Media Assistant";

        public static double Volume
        {
            // Saved as the invariant-culture string "0.5", so it reads back the same under any
            // regional settings.
            get { return GetValue("Volume", 0.5); }
            set { SetValue("Volume", value); }
        }

        public static bool IsMuted
        {
            get { return GetValue("IsMuted", false); }
            set { SetValue("IsMuted", value); }
        }

        public static string SelectedMusicDJ
        {
            get { return GetValue("SelectedMusicDJ", string.Empty); }
            set { SetValue("SelectedMusicDJ", value); }
        }

        public static bool ShowDrivesMoviesOnly
        {
            get { return GetValue("ShowDrivesMoviesOnly", false); }
            set { SetValue("ShowDrivesMoviesOnly", value); }
        }

        public static string LastResultType
        {
            get { return GetValue("LastResultType", "Movie"); }
            set { SetValue("LastResultType", value); }
        }

        public static string ProfileName
        {
            get { return GetValue("ProfileName", string.Empty); }
            set { SetValue("ProfileName", value); }
        }

        public static string ScanOption
        {
            get { return GetValue("ScanOption", Constants.ScanOption.MyDocument); }
            set { SetValue("ScanOption", value); }
        }

        public static bool CanSearchMovie
        {
            get { return GetValue("CanSearchMovie", true); }
            set { SetValue("CanSearchMovie", value); }
        }

        public static bool CanSearchDirectors
        {
            get { return GetValue("CanSearchDirectors", false); }
            set { SetValue("CanSearchDirectors", value); }
        }

        public static bool CanSearchWriters
        {
            get { return GetValue("CanSearchWriters", false); }
            set { SetValue("CanSearchWriters", value); }
        }

        public static bool CanSearchActors
        {
            get { return GetValue("CanSearchActors", false); }
            set { SetValue("CanSearchActors", value); }
        }

        public static bool CanSearchGenres
        {
            get { return GetValue("CanSearchGenres", false); }
            set { SetValue("CanSearchGenres", value); }
        }

        public static string LastSelectedPlaylist
        {
            get { return GetValue("LastSelectedPlaylist", string.Empty); }
            set { SetValue("LastSelectedPlaylist", value); }
        }

        public static string FromEmailAddress
        {
            get { return GetValue("FromEmailAddress", string.Empty); }
            set { SetValue("FromEmailAddress", value); }
        }

        /// <summary>
        /// Each of the four preferences defaults to 1, the weight
        /// SmartDJProbabilityCalculationService adds when a track shares that field with the
        /// playing one.
        /// </summary>
        public static int GenrePreferance
        {
            get { return GetValue("GenrePreferance", 1); }
            set { SetValue("GenrePreferance", value); }
        }

        public static int AlbumPreferance
        {
            get { return GetValue("AlbumPreferance", 1); }
            set { SetValue("AlbumPreferance", value); }
        }

        public static int ArtistPreferance
        {
            get { return GetValue("ArtistPreferance", 1); }
            set { SetValue("ArtistPreferance", value); }
        }

        public static int ComposerPreferance
        {
            get { return GetValue("ComposerPreferance", 1); }
            set { SetValue("ComposerPreferance", value); }
        }

        /// <summary>
        /// Gives the default when the key or the value is missing; otherwise Convert.ChangeType
        /// parses the stored string, for example "True" to true or "3" to 3. A stored string that
        /// does not parse throws FormatException instead of falling back to the default.
        /// </summary>
        private static T GetValue<T>(string name, T defaultValue)
        {
            // OpenSubKey opens read-only and gives null while the key has never been created, that
            // is, before the first SetValue.
            using (var key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                var value = key == null ? null : key.GetValue(name);
                return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Every value is written as a string through Convert.ToString with the invariant culture,
        /// so booleans become "True" or "False" and doubles always use a dot.
        /// </summary>
        private static void SetValue(string name, object value)
        {
            // CreateSubKey opens the key for writing and creates it if absent.
            using (var key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue(name, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
