// Stand-in for ETS: builds a project with one device, loads the add-in and shows its panel in a
// window, as ETS does for a device. Usage: EtsHost [product text], e.g. EtsHost SCN-BWM55.02
using System;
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

            UpdateToolAddIn addIn = new UpdateToolAddIn();
            addIn.Initialize(new InitializationContext { Project = project });
            Window window = new Window { Title = product, SizeToContent = SizeToContent.WidthAndHeight };
            window.Content = addIn.GetDcaUi(new[] { device });
            new Application().Run(window);
        }
    }
}
