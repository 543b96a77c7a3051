using MefBasic;

namespace MediaAssistant
{
    /// <summary>
    /// Its assembly is the program's, so the container takes the program's parts.
    /// </summary>
    public class MediaAssistantBootstrapper : MefBasicBootstrapper
    {
    }
}
