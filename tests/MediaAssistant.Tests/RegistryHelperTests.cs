using System.Globalization;
using System.Threading;
using MediaAssistant.Helper;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// The program's settings, kept as text under HKCU\Software\Media Assistant (Mono keeps its registry in files).
    /// </summary>
    public class RegistryHelperTests
    {
        [Fact]
        public void SettingsReadBackAsWrittenWhateverTheCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var volume = RegistryHelper.Volume;
            var muted = RegistryHelper.IsMuted;
            var genrePreference = RegistryHelper.GenrePreferance;
            var address = RegistryHelper.FromEmailAddress;
            try
            {
                // Written under a culture with a decimal comma, read under another, as after the user changes it.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                RegistryHelper.Volume = 0.25;
                RegistryHelper.IsMuted = !muted;
                RegistryHelper.GenrePreferance = genrePreference + 3;
                RegistryHelper.FromEmailAddress = null;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                Assert.Equal(0.25, RegistryHelper.Volume);
                Assert.Equal(!muted, RegistryHelper.IsMuted);
                Assert.Equal(genrePreference + 3, RegistryHelper.GenrePreferance);
                Assert.Equal("", RegistryHelper.FromEmailAddress);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                RegistryHelper.Volume = volume;
                RegistryHelper.IsMuted = muted;
                RegistryHelper.GenrePreferance = genrePreference;
                RegistryHelper.FromEmailAddress = address;
            }
        }
    }
}
