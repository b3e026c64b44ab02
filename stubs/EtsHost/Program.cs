// Stand-in for ETS: builds a project with one device, loads the add-in and shows its panel in a
// window, as ETS does for a device. Usage: EtsHost [product text [bootloader info as hex]], e.g.
// EtsHost SCN-BWM55.02, or EtsHost SCN-SAFE.01 83000122000C for another product's key.
using System;
using System.Linq;
using System.Windows;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;
using UpdateTool;

namespace EtsHost
{
    public class Program
    {
        private class InitializationContext : IInitializationContext
        {
            public Project Project { get; set; }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            string product = args.Length > 0 ? args[0] : "SCN-BWM55.02";
            Project project = new Project();
            Device device = new Device(product);

            // The order ID (object 0, property 15): byte 0 the family code (0x50, "SCN-"), bytes 1-6
            // the order number's characters, byte 9 the firmware version (0x27 is 2.7).
            byte[] orderId = new byte[10];
            orderId[0] = 0x50;
            string number = product.Substring(product.IndexOf('-') + 1).Split('.')[0].PadRight(6).Substring(0, 6);
            for (int i = 0; i < 6; i++)
            {
                orderId[1 + i] = (byte)number[i];
            }
            orderId[9] = 0x27;
            device.Properties[Tuple.Create((byte)0, (byte)15)] = orderId;

            // The bootloader's info: the HW/SW key (by default SCN-BWM55's, 83 00 02 07) and the
            // maximal telegram length, 12. The application version is the order ID's, 2.7; the
            // mask version (object 0, property 83) is 07 05, which is read after an update.
            string bootloaderInfo = args.Length > 1 ? args[1] : "83000207000C";
            device.BootloaderInfo = Enumerable.Range(0, bootloaderInfo.Length / 2)
                .Select(i => Convert.ToByte(bootloaderInfo.Substring(2 * i, 2), 16)).ToArray();
            device.ApplicationInfo = new byte[] { 0x02, 0x07 };
            device.Properties[Tuple.Create((byte)0, (byte)83)] = new byte[] { 0x07, 0x05 };

            UpdateToolAddIn addIn = new UpdateToolAddIn();
            addIn.Initialize(new InitializationContext { Project = project });
            Window window = new Window { Title = product, SizeToContent = SizeToContent.WidthAndHeight };
            window.Content = addIn.GetDcaUi(new[] { device });
            new Application().Run(window);
        }
    }
}
