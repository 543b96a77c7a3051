// Part of the PresentationFramework stand-in for test runs under Mono: the types named by the DJs' and
// LibraryDataSource's fields and dependency properties (AMusicDJ's WaitScreenPresenter import is a UserControl
// view; LibraryDataSource's MusicPlayer is a MediaElement), so those classes load. Nothing is shown or played.
namespace System.Windows.Controls
{
    public class UserControl
    {
    }

    public class MediaElement
    {
    }
}
