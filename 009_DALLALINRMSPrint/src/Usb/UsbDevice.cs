using System;
using System.Security;
using DALLALIN.RMS.Print.Usb;

namespace DALLALIN.RMS.Print.Usb
{
	/// <summary>
	/// Device selection/notification flags
	/// 
	/// Default: By device interface class.
	/// Present: Only currently present devices.
	/// AllClasses: Enumerate devices for all device interface classes.
	/// DeviceInterface: Enumerate the device information set associated with a device interface class.
	/// AllInterfaceClasses: Enumerate all installed device interfaces in any/all device information sets.
	/// </summary>
	[Flags]
	public enum DEIFlags
	{
		/// <summary>
		/// Values from 1 up to 0xFF fall inside DICFG_MASK; Driverless and IncludeWindowsServices
		/// lie above it, so masking separates the lookup mode from these extra options.
		/// </summary>
		DICFG_Default = 0x00000001,
		DICFG_Present = 0x00000002,
		DICFG_AllClasses = 0x00000004,
		DICFG_Profile = 0x00000008,
		DICFG_DeviceInterface = 0x00000010,
		DICFG_MASK = 0x000000FF,
		Driverless = 0x00000100,
		IncludeWindowsServices = 0x00000200,
	}

	/// <summary>
	/// DEVINFO_DATA_KEY description
	/// 
	/// OEM: source OEM INF, %SystemRoot%\Inf directory.
	/// DRV: source driver VXD (9X), or OEM INF (NT).
	/// Both: Devinfo Set, and Devinfo data.
	/// </summary>
	[Flags]
	public enum DevKeyType
	{
		/// <summary>
		/// Single-bit values, so they may be combined with bitwise OR.
		/// </summary>
		DEV = 0x00000001,
		DRV = 0x00000002,
		BOTH = 0x00000004,
	}

	/// <summary>
	/// Provides notification that a class of device was found.
	/// </summary>
	public delegate bool DeviceFoundDelegate(
		DeviceItem item,
		IntPtr pDeviceInfoSet,
		ref SetupApi.SP_DEVINFO_DATA DeviceInfoData);



}
