/*
 * Holds a user-facing message text as a compile-time constant.
 */
namespace MediaAssistant.Properties
{
    public static class StringTable
    {
        public const string StopingRrunningServicesMessage = "Stopping running services";
    }
}
