using System.AddIn;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;

namespace UpdateTool
{
    /// <summary>
    /// The add-in that ETS loads: it builds the update panel for the device that ETS hands over.
    /// </summary>
    [AddIn("UpdateTool", Version = UpdateToolAddIn.Version)]
    public class UpdateToolAddIn : IDeviceConfigurationAddIn
    {
        public const string Version = "1.0";

        private IInitializationContext _context;

        public void Initialize(IInitializationContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The texts follow the language ETS runs in: German for "de", English otherwise. The app
        /// version is handed on as its digits, "1.0" as "10".
        /// </summary>
        public FrameworkElement GetDcaUi(IEnumerable<Device> devices)
        {
            UserInterface.IsEnglish = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "de";
            return new UserInterface(_context.Project, devices.Single(), _context, Version.Replace(".", ""));
        }
    }
}
