// Stand-in for the ETS SDK's bus access: reads and writes go to the in-memory Device.
// A device's bootloader is not rebuilt: function property calls get no answer.
using System;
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

        public void InvokeFunctionProperty(byte objectIndex, byte propertyId, byte[] data, ref byte[] result)
        {
        }

        public void ReadFunctionProperty(byte objectIndex, byte propertyId, byte[] data, ref byte[] result)
        {
        }
    }
}
