// Stand-in for the ETS SDK: the project, its devices and the downloads that ETS runs.
// Only the members that UpdateTool calls; a device keeps its properties, memory and what its
// bootloader reports and receives in memory.
using System;
using System.Collections.Generic;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.PlugIn;

namespace Knx.Ets.Sdk.Project
{
    public class Project
    {
        public ProjectRoot Root { get; } = new ProjectRoot();
    }

    public class ProjectRoot
    {
        public GatewayConfiguration LocalGatewayConfiguration { get; } = new GatewayConfiguration();

        public NetworkManagement CreateNetworkManagement()
        {
            return new NetworkManagement(LocalGatewayConfiguration);
        }

        public DeviceManagement CreateDeviceManagement(Device device, bool useExistingConnection)
        {
            return new DeviceManagement(device);
        }

        /// <summary>ETS loads the whole device here; the stand-in marks every part as loaded.</summary>
        public void StartDownload(Device device, LoadDeviceOptions options)
        {
            device.ParametersLoaded = true;
            device.CommunicationPartLoaded = true;
            device.ApplicationProgramLoaded = true;
        }
    }

    public class Device
    {
        public Device(string product)
        {
            Product = product;
        }

        /// <summary>The product text, e.g. "SCN-BWM55.02".</summary>
        public string Product { get; }

        public bool ParametersLoaded { get; set; }
        public bool CommunicationPartLoaded { get; set; }
        public bool ApplicationProgramLoaded { get; set; }

        /// <summary>Property values by object index and property id.</summary>
        public Dictionary<Tuple<byte, byte>, byte[]> Properties { get; } = new Dictionary<Tuple<byte, byte>, byte[]>();

        /// <summary>Memory written over the bus, by address.</summary>
        public Dictionary<uint, byte> Memory { get; } = new Dictionary<uint, byte>();

        /// <summary>
        /// What the bootloader's ReadBslInfo answers: the 4-byte HW/SW key, then the maximal
        /// telegram length (2 bytes, big-endian).
        /// </summary>
        public byte[] BootloaderInfo { get; set; }

        /// <summary>What the bootloader's ReadAppInfo answers: the application version (2 bytes).</summary>
        public byte[] ApplicationInfo { get; set; }

        /// <summary>The bootloader state, a BSL_eState value; 3 (application active) at the start.</summary>
        public byte BootloaderState { get; set; } = 3;

        /// <summary>Firmware written through the bootloader, by address.</summary>
        public Dictionary<uint, byte> Firmware { get; } = new Dictionary<uint, byte>();
    }
}
