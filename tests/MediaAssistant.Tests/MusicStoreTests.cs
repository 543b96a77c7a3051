/*
 * Covers the music side of DatabaseManager.Instance: the fixed library tree, importing and tagging
 * files, playlists, the now playing queue, per-profile scores and removal. AddMusic adds a file by
 * path and fetches the Music row AddFile created for it. Most tests make their files in new
 * folders, so paths don't clash with those of other tests on the shared database. Results are read
 * back through the manager's queries or, where the saved links matter, through a new
 * MediaAssistantSqliteDbEntities context.
 */
using System.IO;
using System.Linq;
using MediaAssistant.DAL;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// The library tree, imported files, playlists and the now playing queue, through DatabaseManager.Instance.
    /// </summary>
    [Collection("Database")]
    public class MusicStoreTests
    {
        private static DatabaseManager Db
        {
            get { return DatabaseManager.Instance; }
        }

        private static Music AddMusic(string path)
        {
            Db.AddFile(path);
            // Single throws if AddFile created no row for the path, or more than one.
            return Db.GetAllMusics().Single(m => m.FullPath == path);
        }

        [DbFact]
        public void FixedLibraryItemsFormTheRootTreeOnEveryStart()
        {
            // Counting before and after a repeated call checks that creating the fixed items again
            // adds none.
            var count = Db.GetLibraryItemsCount();
            Db.CreateFixedLibraryItems();

            Assert.Equal(count, Db.GetLibraryItemsCount());
            var roots = Db.GetRootLibraryItems().ToList();
            Assert.Equal(new[] {"Movies", "Musics", "Playlists"}, roots.Select(r => r.Title).OrderBy(t => t));
            Assert.All(roots, r => Assert.True(r.IsExpanded));
            // The genre category sits under the Musics root, and the now playing playlist under
            // Playlists.
            Assert.Contains(Db.GetFixedLibraryItem("GenreLibrary"), roots.Single(r => r.Title == "Musics").Children);
            Assert.Contains(Db.GetNowPlayingPlaylist(), roots.Single(r => r.Title == "Playlists").Children);
        }

        [DbFact]
        public void AddedMp3HasItsTagsReadAndLinkedUnderArtistAlbumAndGenre()
        {
            // An earlier import fills the last imported playlist, so clearing it below has
            // something to remove.
            AddMusic(TestMedia.Sparse(TestMedia.NewFolder(), "Earlier Import.mp3", 10));
            // As the top panel's Add Files / Add Folder do before each import.
            Db.ClearLastImportedPlaylist();
            var music = AddMusic(TestMedia.Mp3("Tagged Song", "Tagged Artist", "Tagged Album", "Tagged Genre"));
            // Only the file added after the clear is expected in the last imported playlist.
            Assert.Equal(new[] {music}, Db.GetLastImportedPlaylist().Musics);
            // Until its tags are read, the music counts as having invalid data.
            Assert.Contains(music, Db.GetMusicWithInvalidData());

            Db.UpdateTagAndLink(music);

            Assert.Equal("Synced", music.TagStatus);
            Assert.Equal("Tagged Song", music.Title);
            // A Time above 900 shows that a play length was read from the file.
            Assert.True(music.Time > 900);
            Assert.Contains(music, Db.GetLibraryItem("Tagged Artist", "Artist").Musics);
            Assert.Contains(music, Db.GetLibraryItem("Tagged Album", "Album").Musics);
            Assert.Contains(music, Db.GetLibraryItem("Tagged Genre", "Genre").Musics);
        }

        [DbFact]
        public void PlaylistHoldsEachMusicOnce()
        {
            var playlist = Db.CreatePlaylist("Road Trip Playlist");
            var music = AddMusic(TestMedia.Sparse(TestMedia.NewFolder(), "Playlist Song.mp3", 10));

            Db.AddToPlaylist(playlist.Id, new[] {music});
            // Adding the same music a second time must not add it again.
            Db.AddToPlaylist(playlist.Id, new[] {music});

            Assert.Equal(new[] {music}, playlist.Musics);
            Assert.Contains(playlist, Db.GetAllPlaylists());
            // The last imported playlist stays out of the list of user playlists.
            Assert.DoesNotContain(Db.GetLastImportedPlaylist(), Db.GetAllPlaylists());
        }

        [DbFact]
        public void NowPlayingQueueKeepsPresentFilesAndScoresGrowPerProfile()
        {
            var folder = TestMedia.NewFolder();
            var playing = AddMusic(TestMedia.Sparse(folder, "Playing Song.mp3", 10));
            var queued = AddMusic(TestMedia.Sparse(folder, "Queued Song.mp3", 10));
            var missing = AddMusic(TestMedia.Sparse(folder, "Missing Song.mp3", 10));
            // Deleting this file before queuing makes it the Failed case.
            File.Delete(missing.FullPath);
            var musics = new[] {playing, queued, missing};

            Db.SetNowPlayingPlaylist(musics, musics, playing);

            // Statuses follow the array order: the playing track, a present queued track, then the
            // missing file.
            Assert.Equal(new[] {"Playing", "NowPlaying", "Failed"}, musics.Select(m => m.Status));
            Assert.True(Db.IsNowPlayingMusic(queued));
            Assert.False(Db.IsNowPlayingMusic(missing));

            var profile = Db.CreateProfile("Score Profile");
            Db.AdvanceScore(profile, playing, 1);
            Db.AdvanceScore(profile, playing, 1);
            // The music's own Score stays at 1 while the profile's score grows by 1 per step, from
            // 3 after one advance to 4 after two.
            Assert.Equal(1, playing.Score);
            Assert.Equal(4, Db.GetScore(playing, profile));
        }

        [DbFact]
        public void RemovedMusicLeavesNoLinksAndEmptyCategoriesGo()
        {
            var music = AddMusic(TestMedia.Mp3("Removed Song", "Removed Artist", "Removed Album", "Removed Genre"));
            Db.UpdateTagAndLink(music);

            Db.Remove(new[] {music});

            Assert.DoesNotContain(music, Db.GetAllMusics());
            // Removing the only music of an artist removes that artist item too.
            Assert.Null(Db.GetLibraryItem("Removed Artist", "Artist"));
            using (var context = new MediaAssistantSqliteDbEntities())
            {
                // The stored link to the last imported playlist, found by its fixed id, is gone as
                // well.
                Assert.DoesNotContain(context.LibraryItems.Single(l => l.Id == "Last Imported Music").Musics, m => m.Id == music.Id);
            }
        }
    }
}
