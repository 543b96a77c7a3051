/*
 * Assigns a probability to each candidate track in the DJ's NextMusics. A first pass gives each
 * track a raw weight and sums them; a second pass divides each weight by that sum. The four
 * preferences are read from the registry once per call.
 */
using System.ComponentModel.Composition;
using MediaAssistant.DAL;
using MediaAssistant.Helper;
using MediaAssistant.MusicDJ;

namespace MediaAssistant.Management
{
    /// <summary>
    /// Weighs each next track by its score and by the preferences for sharing the playing track's
    /// genre, album, artist and composer. The weights are scaled to sum to 1.
    /// </summary>
    [Export]
    public class SmartDJProbabilityCalculationService
    {
        public void StartCalculation(Music playingMusic, SmartShuffleDJ musicDJ)
        {
            int genre = RegistryHelper.GenrePreferance, album = RegistryHelper.AlbumPreferance,
                artist = RegistryHelper.ArtistPreferance, composer = RegistryHelper.ComposerPreferance;
            double total = 0;
            foreach (var music in musicDJ.NextMusics)
            {
                // Raw weight is 1 plus the profile's score plus each matching preference; with
                // score 2 and the same genre and artist at preferences 1 and 3, it is 1+2+1+3 = 7.
                music.Probability = 1 + DatabaseManager.Instance.GetScore(music, musicDJ.DataSource.SelectedProfile) +
                                    GetMatch(music.Genre, playingMusic.Genre, genre) +
                                    GetMatch(music.Album, playingMusic.Album, album) +
                                    GetMatch(music.Artist, playingMusic.Artist, artist) +
                                    GetMatch(music.Composer, playingMusic.Composer, composer);
                total += music.Probability;
            }
            foreach (var music in musicDJ.NextMusics)
            {
                // With two tracks weighing 7 and 3, the total is 10 and they get 0.7 and 0.3.
                music.Probability /= total;
            }
        }

        private static double GetMatch(string value, string playingValue, int preferance)
        {
            // A blank value never matches, so two tracks without a genre earn nothing for it; the
            // comparison is exact and case-sensitive.
            return !string.IsNullOrWhiteSpace(value) && value == playingValue ? preferance : 0;
        }
    }
}
