// Stand-in of the Dorrevia Toolbox host's field bus, which can't be had here: a simulated bus of devices, see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Dorrevia.Toolbox.BusinessLogic
{
    /// <summary>The kinds of field bus</summary>
    public enum enumBusType
    {
        Powerlink,
        ModbusTCP
    }

    /// <summary>Whether devices are online</summary>
    public enum OnlineState
    {
        Offline,
        Online
    }

    /// <summary>
    /// A device on the bus
    /// </summary>
    public class Device
    {
        /// <summary>The ID on the bus</summary>
        public uint ID { get; set; }

        /// <summary>The kind of device, such as Servo</summary>
        public string Type { get; set; }

        /// <summary>True while the device is online</summary>
        public bool Online { get; set; }
    }

    /// <summary>The state a change of connection reports</summary>
    public class DeviceConnectionState
    {
        /// <summary>The state reached</summary>
        public OnlineState OnlineState { get; set; }
    }

    /// <summary>The settings of a Powerlink bus</summary>
    public class PowerlinkConfig
    {
        /// <summary>True when Powerlink goes over an X20 module</summary>
        public bool CommunicationOverX20 { get; set; }
    }

    /// <summary>The settings of the bus</summary>
    public class BusConfig
    {
        /// <summary>The Powerlink settings</summary>
        public PowerlinkConfig PowerlinkConfig { get; } = new PowerlinkConfig();
    }

    /// <summary>
    /// The simulated field bus
    /// </summary>
    public class BusManager
    {
        /// <summary>The one bus</summary>
        public static BusManager Instance { get; } = new BusManager();

        /// <summary>The kind of bus</summary>
        public enumBusType CurrentBusType { get; set; }

        /// <summary>The settings of the bus</summary>
        public BusConfig BusConfig { get; } = new BusConfig();

        /// <summary>The devices connected to the simulated bus</summary>
        public List<Device> Devices { get; } = new List<Device>();

        /// <summary>Online while DeviceManager holds a device that is online</summary>
        public OnlineState OnlineState
        {
            get { return DeviceManager.Instance.Devices.Any(device => device.Online) ? OnlineState.Online : OnlineState.Offline; }
        }

        /// <summary>
        /// Goes through the IDs of the range and returns the bus's devices found there
        /// </summary>
        /// <param name="fromId">the lowest ID</param>
        /// <param name="toId">the highest ID</param>
        /// <param name="updateState">takes the percent done, and true once finished</param>
        /// <param name="reportFinished">whether to end with updateState(100, true)</param>
        /// <returns>the devices found, an empty list when none</returns>
        public List<Device> SearchForConnectedDevices(uint fromId, uint toId, Action<int, bool> updateState, bool reportFinished)
        {
            for (uint id = fromId; id <= toId; id++)
            {
                Thread.Sleep(2);
                updateState((int)((id - fromId + 1) * 100 / (toId - fromId + 1)), false);
            }
            List<Device> found = Devices.Where(device => device.ID >= fromId && device.ID <= toId).ToList();
            if (reportFinished)
            {
                updateState(100, true);
            }
            return found;
        }
    }

    /// <summary>
    /// Holds the devices the toolbox works with and takes them online and offline
    /// </summary>
    public class DeviceManager
    {
        /// <summary>The one device manager</summary>
        public static DeviceManager Instance { get; } = new DeviceManager();

        /// <summary>The devices held</summary>
        public List<Device> Devices { get; } = new List<Device>();

        /// <summary>Holds the given devices too</summary>
        /// <param name="devices">the devices to hold</param>
        public void Add(List<Device> devices)
        {
            Devices.AddRange(devices);
        }

        /// <summary>Groups devices by type</summary>
        /// <param name="devices">the devices</param>
        /// <returns>the devices of each type</returns>
        public ILookup<string, Device> SortByType(List<Device> devices)
        {
            return devices.ToLookup(device => device.Type);
        }

        /// <summary>
        /// Takes the given devices online
        /// </summary>
        /// <param name="devices">the devices</param>
        /// <param name="onlineDevices">the devices that went online</param>
        /// <param name="state">takes the state reached</param>
        public void TryGoOnline(List<Device> devices, out List<Device> onlineDevices, DeviceConnectionState state)
        {
            foreach (Device device in devices)
            {
                device.Online = true;
                Console.WriteLine("device {0} ({1}) online", device.ID, device.Type);
            }
            onlineDevices = devices;
            state.OnlineState = OnlineState.Online;
        }

        /// <summary>
        /// Takes a device offline
        /// </summary>
        /// <param name="device">the device</param>
        public void TryGoOffline(Device device)
        {
            device.Online = false;
            Console.WriteLine("device {0} ({1}) offline", device.ID, device.Type);
        }
    }
}
