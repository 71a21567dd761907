// Stand-in for InControl: InputManager, the attached devices, the active (last used) device and the local set of busy devices.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
		static readonly HashSet<InputDevice> busyDevices = new HashSet<InputDevice>();
		static InputDevice activeDevice;

		static InputManager()
		{
			EngineHost.Resetting += () => {
				devices.Clear();
				busyDevices.Clear();
				activeDevice = null;
			};
			// Devices are read when first used in a frame; this also reads those nobody used, so
			// that WasPressed always compares with the frame just before.
			EngineHost.FrameUpdate += () => {
				foreach (var device in devices) device.UpdateForFrame();
			};
		}

		public static ReadOnlyCollection<InputDevice> Devices
		{
			get { return readOnlyDevices; }
		}

		/// <summary>
		/// The device whose controls changed most recently; InputDevice.Null until one has been used.
		/// </summary>
		public static InputDevice ActiveDevice
		{
			get
			{
				foreach (var device in devices) {
					device.UpdateForFrame();
					var activeFrame = activeDevice == null ? -1 : activeDevice.LastChangeFrame;
					if (device.LastChangeFrame > activeFrame) activeDevice = device;
				}
				return activeDevice ?? InputDevice.Null;
			}
		}

		public static void AttachDevice(InputDevice device)
		{
			if (device == null || devices.Contains(device)) return;
			devices.Add(device);
		}

		#region Busy devices (not in stock InControl: devices already owned by a player)

		public static void AddBusyDevice(InputDevice device)
		{
			busyDevices.Add(device);
		}

		public static void RemoveBusyDevice(InputDevice device)
		{
			busyDevices.Remove(device);
		}

		public static bool IsDeviceBusy(InputDevice device)
		{
			return busyDevices.Contains(device);
		}

		#endregion
	}
}
