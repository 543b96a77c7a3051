// Stand-in for WPF's PresentationCore, which Mono lacks, for test runs under Mono only: the program's DJs and
// LibraryDataSource register dependency properties with UIPropertyMetadata, and the data layer stores a player's
// Duration. Copied beside the tests after their build; the program and the data layer build against the real one.
namespace System.Windows
{
    public class UIPropertyMetadata : PropertyMetadata
    {
        public UIPropertyMetadata()
        {
        }

        public UIPropertyMetadata(object defaultValue) : base(defaultValue)
        {
        }

        public UIPropertyMetadata(PropertyChangedCallback propertyChangedCallback) : base(propertyChangedCallback)
        {
        }

        public UIPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback)
        {
        }
    }

    /// <summary>
    /// A player's length: a time span once known, Automatic (none) before.
    /// </summary>
    public struct Duration
    {
        private readonly TimeSpan? _timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public static Duration Automatic
        {
            get { return new Duration(); }
        }

        public bool HasTimeSpan
        {
            get { return _timeSpan.HasValue; }
        }

        public TimeSpan TimeSpan
        {
            get { return _timeSpan.Value; }
        }
    }
}
