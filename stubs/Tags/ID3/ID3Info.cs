// Stand-in for the ID3 part of the Tags library (ID3Info) the data layer was written against,
// which is not to be had; it reads and writes MP3 tags through TagLibSharp.
using TagLib;

namespace Tags.ID3
{
    public class ID3Info
    {
        public ID3Info(string path, bool load)
        {
            var file = File.Create(path, load ? ReadStyle.Average : ReadStyle.None);
            ID3v2Info = new ID3v2(file);
            ID3v1Info = new ID3v1(file);
        }

        public ID3v2 ID3v2Info { get; private set; }
        public ID3v1 ID3v1Info { get; private set; }
    }

    public class ID3v2
    {
        private readonly File _file;
        private readonly TagLib.Id3v2.Tag _tag;

        internal ID3v2(File file)
        {
            _file = file;
            _tag = (TagLib.Id3v2.Tag)file.GetTag(TagTypes.Id3v2, true);
        }

        /// <summary>
        /// Only a tag read from the file counts: TagLib fills the tag it creates from the other one.
        /// </summary>
        public bool HaveTag { get { return (_file.TagTypesOnDisk & TagTypes.Id3v2) != 0; } }

        /// <summary>
        /// Play time in milliseconds, from the audio stream.
        /// </summary>
        public int Length { get { return (int)_file.Properties.Duration.TotalMilliseconds; } }

        public string GetTextFrame(string id)
        {
            return _tag.GetTextAsString(id);
        }

        public void SetTextFrame(string id, string text)
        {
            _tag.SetTextFrame(id, text);
        }

        /// <summary>
        /// Writes the ID3v2 tag; an ID3v1 tag is not added to a file that had none.
        /// </summary>
        public void Save()
        {
            if ((_file.TagTypesOnDisk & TagTypes.Id3v1) == 0)
                _file.RemoveTags(TagTypes.Id3v1);
            _file.Save();
        }
    }

    public class ID3v1
    {
        private readonly File _file;
        private readonly TagLib.Tag _tag;

        internal ID3v1(File file)
        {
            _file = file;
            _tag = file.GetTag(TagTypes.Id3v1, true);
        }

        public bool HaveTag { get { return (_file.TagTypesOnDisk & TagTypes.Id3v1) != 0; } }
        public string Album { get { return _tag.Album; } }
        public string Artist { get { return _tag.FirstPerformer; } }
        public string Title { get { return _tag.Title; } }
    }
}
