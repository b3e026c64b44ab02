// Stand-in for the ETS SDK's bus access: reads and writes go to the in-memory Device.
// Function property calls get a device's plain answers to the bootloader commands, from and into
// the Device. This is not a bootloader: no flash, checksums or timing.
using System;
using System.Linq;
using Knx.Ets.Common.Types.Enumerations;
using Knx.Ets.Sdk.Project;

namespace Knx.Ets.Sdk.Network
{
    public enum ResourceAddressSpace { Data }

    public enum WriteOptions { DefaultWrite }

    public class GatewayConfiguration
    {
        public int ApduLength { get; set; } = 15;
    }

    public class NetworkManagement : IDisposable
    {
        public NetworkManagement(GatewayConfiguration configuration)
        {
            LocalGatewayConfiguration = configuration;
        }

        public GatewayConfiguration LocalGatewayConfiguration { get; }

        public void Dispose()
        {
        }
    }

    public class DeviceManagement : IDisposable
    {
        private readonly Device device;

        /// <summary>Where the next firmware data bytes go, as DataSetAddress set it.</summary>
        private uint firmwareAddress;

        public DeviceManagement(Device device)
        {
            this.device = device;
        }

        public int MaxUsedApduLength { get; set; }

        public void Connect()
        {
        }

        public void Disconnect()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>Returns the stored value; a property the device lacks is answered negatively.</summary>
        public byte[] ReadProperty(byte objectIndex, byte propertyId, PropType type, int count, int start, int elements)
        {
            byte[] value;
            if (!device.Properties.TryGetValue(Tuple.Create(objectIndex, propertyId), out value))
            {
                throw new InvalidOperationException(string.Format("Property {0} of object {1}: negative answer", propertyId, objectIndex));
            }
            return value;
        }

        public void WriteMemory(ResourceAddressSpace space, uint address, byte[] data, object progress, WriteOptions options)
        {
            for (uint i = 0; i < data.Length; i++)
            {
                device.Memory[address + i] = data[i];
            }
        }

        /// <summary>
        /// Answers a bootloader command: data is a 0, then the command byte and its bytes. An info
        /// command gets one frame, a control command the state, a download command its echo.
        /// </summary>
        public void InvokeFunctionProperty(byte objectIndex, byte propertyId, byte[] data, ref byte[] result)
        {
            byte command = data[1];
            if ((command & 0x10) != 0)
            {
                // ReadBslInfo and ReadAppInfo, in one frame: command, number of frames, sequence
                // number, length, info.
                byte[] info = command == 0x11 ? device.BootloaderInfo : command == 0x13 ? device.ApplicationInfo : null;
                if (info != null)
                {
                    result = new byte[] { (byte)(command | 0x80), 1, data[2], (byte)info.Length }.Concat(info).ToArray();
                }
            }
            else if ((command & 0x20) != 0)
            {
                // EraseRequest clears start..end, DataSetAddress sets where DataSendCont and
                // DataSendContAck (after their length byte) store the data.
                if (command == 0x21)
                {
                    uint start = BigEndian(data, 3), end = BigEndian(data, 7);
                    foreach (uint erased in device.Firmware.Keys.Where(a => a >= start && a <= end).ToList())
                    {
                        device.Firmware.Remove(erased);
                    }
                }
                else if (command == 0x22)
                {
                    firmwareAddress = BigEndian(data, 3);
                }
                else if (command == 0x23 || command == 0x24)
                {
                    for (int i = 0; i < data[3]; i++)
                    {
                        device.Firmware[firmwareAddress++] = data[4 + i];
                    }
                }
                result = data.Skip(1).ToArray();
                result[0] |= 0x80;
            }
            else
            {
                // SwitchToBt starts the bootloader, SwitchToApp the application, and CheckApp finds
                // the application ready; the other control commands keep the state.
                if (command == 0x01)
                {
                    device.BootloaderState = 2;
                }
                else if (command == 0x02)
                {
                    device.BootloaderState = 3;
                }
                else if (command == 0x04)
                {
                    device.BootloaderState = 1;
                }
                result = new byte[] { (byte)(command | 0x80), device.BootloaderState };
            }
        }

        private static uint BigEndian(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        public void ReadFunctionProperty(byte objectIndex, byte propertyId, byte[] data, ref byte[] result)
        {
        }
    }
}
