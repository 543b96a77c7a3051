/*
 * Runs the music DJs over a now playing queue built in the real data layer, and checks how the
 * player's reported duration is saved. NowPlaying adds one small file per artist, sets each
 * Music's artist and its one-based Index in memory, and hands the array to SetNowPlayingPlaylist
 * with the first track playing. Each DJ test then calls Initialize with that track and reads the
 * probabilities assigned to the others. The Smart DJ test changes the static RegistryHelper
 * preferences and restores them in a finally block, so later tests see the values they started
 * with.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Helper;
using MediaAssistant.Management;
using MediaAssistant.MusicDJ;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// The DJs over a now playing queue from the data layer, as LibraryDataSource.StartMusicDJ starts them, and the
    /// player's duration. Under Mono WPF's stand-ins only let the classes load (stubs/PresentationCore,
    /// stubs/PresentationFramework).
    /// </summary>
    [Collection("Database")]
    public class MusicPlayerTests
    {
        private static Music[] NowPlaying(params string[] artists)
        {
            var folder = TestMedia.NewFolder();
            var musics = artists.Select((artist, i) =>
                {
                    // The index prefix keeps file names distinct when two tracks share an artist,
                    // as in the Smart DJ test.
                    var path = TestMedia.Sparse(folder, i + " " + artist + ".mp3", 10);
                    DatabaseManager.Instance.AddFile(path);
                    // The file is looked up again by path to get the Music record AddFile created.
                    var music = DatabaseManager.Instance.GetAllMusics().Single(m => m.FullPath == path);
                    music.Artist = artist;
                    // As the music results number them; the DJ keeps this order.
                    music.Index = i + 1;
                    return music;
                }).ToArray();
            // The same array serves as both queue arguments, and its first track is the playing
            // one.
            DatabaseManager.Instance.SetNowPlayingPlaylist(musics, musics, musics[0]);
            return musics;
        }

        [DbFact]
        public void RandomDJWeighsTheOtherPresentTracksEvenly()
        {
            var musics = NowPlaying("Random A", "Random B", "Random C", "Random D");
            // Deleting the last file leaves three present tracks; with the playing one left out,
            // two remain to choose from.
            File.Delete(musics[3].FullPath);
            var dj = new RandomDJ();

            dj.Initialize(musics[0]);

            Assert.Equal(new[] {musics[1], musics[2]}, dj.NextMusics);
            // Even weights over two tracks give each 0.5, so the running sums are 0.5 and 1.0.
            Assert.Equal(new[] {0.5, 1.0}, dj.NextMusics.Select(m => m.CumulativeProbability));
            Assert.True(dj.CanMoveNext);
            Assert.False(dj.CanMovePrevious);
        }

        [DbFact]
        public void SmartDJFavoursTheArtistPreferanceAndTheProfilesScores()
        {
            var musics = NowPlaying("Smart Artist", "Smart Artist", "Smart Other");
            var profile = DatabaseManager.Instance.CreateProfile("Smart Profile " + Guid.NewGuid());
            // One score step for the other artist's track under this profile, counted in the
            // expected weights below.
            DatabaseManager.Instance.AdvanceScore(profile, musics[2], 1);
            // LibraryDataSource can't be constructed without WPF; the DJ only reads its SelectedProfile.
            var dataSource = (LibraryDataSource) FormatterServices.GetUninitializedObject(typeof (LibraryDataSource));
            dataSource.SelectedProfile = profile;
            var dj = new SmartShuffleDJ {DataSource = dataSource};
            // The non-public ProbabilityService property is set by reflection to the smart
            // calculation service.
            typeof (SmartShuffleDJ).GetProperty("ProbabilityService", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(dj, new SmartDJProbabilityCalculationService());
            var preferences = new[] {RegistryHelper.GenrePreferance, RegistryHelper.AlbumPreferance, RegistryHelper.ArtistPreferance, RegistryHelper.ComposerPreferance};
            try
            {
                // Zeroing the genre, album and composer preferences leaves the artist match as the
                // only boost, so the weights reduce to the sums in the comment below.
                RegistryHelper.GenrePreferance = RegistryHelper.AlbumPreferance = RegistryHelper.ComposerPreferance = 0;
                RegistryHelper.ArtistPreferance = 5;

                dj.Initialize(musics[0]);
            }
            finally
            {
                RegistryHelper.GenrePreferance = preferences[0];
                RegistryHelper.AlbumPreferance = preferences[1];
                RegistryHelper.ArtistPreferance = preferences[2];
                RegistryHelper.ComposerPreferance = preferences[3];
            }

            // Same artist 1 + 5, the other 1 + its score of 3 (1 for the music's first play, 1 + 1 for the profile's).
            Assert.Equal(0.6, musics[1].Probability, 6);
            // Weights 6 and 4 out of 10 give 0.6 and 0.4; the other artist's track comes last in
            // the queue, so its running sum reaches 1.0.
            Assert.Equal(0.4, musics[2].Probability, 6);
            Assert.Equal(1.0, musics[2].CumulativeProbability, 6);
        }

        [DbFact]
        public void PlayerDurationIsStoredOnceItIsKnown()
        {
            var music = NowPlaying("Duration Artist")[0];

            // Duration.Automatic carries no time span, so nothing is stored and TimeText stays
            // null.
            DatabaseManager.Instance.UpdateDuration(music, Duration.Automatic);
            Assert.Null(music.TimeText);
            DatabaseManager.Instance.UpdateDuration(music, new Duration(TimeSpan.FromSeconds(210)));
            // A later, different duration is expected to be ignored once one has been stored.
            DatabaseManager.Instance.UpdateDuration(music, new Duration(TimeSpan.FromSeconds(5)));

            using (var context = new MediaAssistantSqliteDbEntities())
            {
                var saved = context.Musics.Single(m => m.Id == music.Id);
                // 210 seconds are saved as 210000 milliseconds and shown as 03:30.
                Assert.Equal(210000m, saved.Time);
                Assert.Equal("03:30", saved.TimeText);
            }
        }
    }
}
