using OpenNETCF.IoC;
using UI.Services;

namespace UI.Helpers
{
    /// <summary>
    /// Named in the card reader's settings, which create it.
    /// </summary>
    public class WelbeZoSAMKeysProvider : SoliSYSTEMS.WSPI.ISAMKeysProvider
    {
        public string GetMacKey()
        {
            return RootWorkItem.Services.Get<UserSettingsService>().SAMSettings.KMacKey;
        }
    }
}
