// Stand-in for MefBasic.Logging: the program imports this namespace but uses nothing from it (its logger is
// MediaAssistant.DAL.Helper.Logger), so it only holds this placeholder.
namespace MefBasic.Logging
{
    internal static class LoggingNamespace
    {
    }
}
