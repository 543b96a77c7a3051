// Part of the PresentationFramework stand-in for test runs under Mono: the types named by the DJs' and
// LibraryDataSource's fields and dependency properties (AMusicDJ's WaitScreenPresenter import is a UserControl
// view; LibraryDataSource's MusicPlayer is a MediaElement), so those classes load; and the DataContext a presenter
// gives its view (the status bar's, which shows the media file scanner's messages). Nothing is shown or played.
namespace System.Windows
{
    public class FrameworkElement
    {
        public object DataContext { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
    }

    public class MediaElement
    {
    }
}
