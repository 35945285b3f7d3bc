using OpenNETCF.IoC;
using UI.Services;

namespace UI.Helpers
{
    /// <summary>
    /// Named in the card reader's settings, which create it.
    /// </summary>
    public class WELBEZOTerminalHelper : SoliSYSTEMS.WSPI.ITerminalHelper
    {
        public string SAMPin
        {
            get { return RootWorkItem.Services.Get<UserSettingsService>().SAMSettings.PIN; }
        }
    }
}
