// Stand-in for the ASF part of the Tags library (ASFTagInfo) the data layer was written against,
// which is not to be had; it reads and writes WMA tags through TagLibSharp.
using TagLib;

namespace Tags.ASF
{
    public class ASFTagInfo
    {
        private readonly File _file;

        public ASFTagInfo(string path, bool load)
        {
            _file = File.Create(path, load ? ReadStyle.Average : ReadStyle.None);
            var tag = (TagLib.Asf.Tag)_file.GetTag(TagTypes.Asf, true);
            ContentDescription = new ContentDescription(tag);
            ExContentDescription = new ExContentDescription(tag);
        }

        public ContentDescription ContentDescription { get; private set; }
        public ExContentDescription ExContentDescription { get; private set; }

        public void Save()
        {
            _file.Save();
        }
    }

    /// <summary>
    /// The fixed fields of the ASF content description object.
    /// </summary>
    public class ContentDescription
    {
        private readonly TagLib.Asf.Tag _tag;

        internal ContentDescription(TagLib.Asf.Tag tag)
        {
            _tag = tag;
        }

        public string Title
        {
            get { return _tag.Title; }
            set { _tag.Title = value; }
        }
    }

    /// <summary>
    /// The named attributes of the extended content description object ("WM/AlbumTitle", ...).
    /// </summary>
    public class ExContentDescription
    {
        private readonly TagLib.Asf.Tag _tag;

        internal ExContentDescription(TagLib.Asf.Tag tag)
        {
            _tag = tag;
        }

        public object this[string name]
        {
            get { return _tag.GetDescriptorString(name); }
            set { _tag.SetDescriptorString((string)value, name); }
        }
    }
}
