// Stand-in for WPF's PresentationFramework, which Mono lacks, for test runs under Mono only: the data layer
// reads Application.Current (no application in a test run). Copied into the test output; the program and the
// data layer build against the real one.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
    }
}
