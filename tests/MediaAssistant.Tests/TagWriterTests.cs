/*
 * Checks that a tag edit on a library song is first saved only to the database, which leaves the
 * song listed with an invalid file. It then checks that writing the edit out updates the mp3's
 * ID3v2 frames and moves the song to the new artist.
 */
using System.Linq;
using MediaAssistant.DAL;
using Xunit;

namespace MediaAssistant.Tests
{
    [Collection("Database")]
    public class TagWriterTests
    {
        private static DatabaseManager Db
        {
            get { return DatabaseManager.Instance; }
        }

        /// <summary>
        /// TagEditorPresenter's UpdateMusicAction saves and relinks the edit, MusicFileTagUpdater writes it to the file.
        /// </summary>
        [DbFact]
        public void EditedTagsAreWrittenToTheMp3AndTheMusicRelinked()
        {
            var path = TestMedia.Mp3("Edit Song", "Edit Artist", "Edit Album", "Edit Genre");
            Db.AddFile(path);
            var music = Db.GetAllMusics().Single(m => m.FullPath == path);
            Db.UpdateTagAndLink(music);

            music.Artist = "Edited Artist";
            music.Album = "Edited Album";
            Db.UpdateAndLink(music);
            // After the database-only update the file still holds the old tags, so the song is
            // expected among those with an invalid file.
            Assert.Contains(music, Db.GetMusicWithInvalidFile());

            Db.UpdateFileTagAndLink(music);

            Assert.Equal("Synced", music.TagStatus);
            Assert.DoesNotContain(music, Db.GetMusicWithInvalidFile());
            var id3 = new Tags.ID3.ID3Info(path, true);
            Assert.Equal("Edited Artist", id3.ID3v2Info.GetTextFrame("TPE1"));
            Assert.Equal("Edited Album", id3.ID3v2Info.GetTextFrame("TALB"));
            Assert.Equal("Edit Song", id3.ID3v2Info.GetTextFrame("TIT2"));
            // The old artist is expected to drop out of the library once the song is relinked to
            // the new one.
            Assert.Null(Db.GetLibraryItem("Edit Artist", "Artist"));
            Assert.Contains(music, Db.GetLibraryItem("Edited Artist", "Artist").Musics);
        }
    }
}
