using System;
using System.IO;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// Media files the tests make in a fresh temp folder each.
    /// </summary>
    public static class TestMedia
    {
        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "MediaAssistant.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A file of the given length that takes no disk space (sparse).
        /// </summary>
        public static string Sparse(string folder, string name, long length)
        {
            var path = Path.Combine(folder, name);
            using (var stream = File.Create(path))
            {
                stream.SetLength(length);
            }
            return path;
        }

        /// <summary>
        /// An mp3 of 40 silent MPEG-1 Layer III frames (128 kbps, 44.1 kHz, about a second) with an ID3v2 tag.
        /// </summary>
        public static string Mp3(string title, string artist, string album, string genre)
        {
            var path = Path.Combine(NewFolder(), title + ".mp3");
            var frame = new byte[417];
            frame[0] = 0xFF;
            frame[1] = 0xFB;
            frame[2] = 0x90;
            using (var stream = File.Create(path))
            {
                for (var i = 0; i < 40; i++)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            using (var file = TagLib.File.Create(path))
            {
                file.Tag.Title = title;
                file.Tag.Performers = new[] {artist};
                file.Tag.Album = album;
                file.Tag.Genres = new[] {genre};
                file.Save();
            }
            return path;
        }
    }
}
