// Stands in for XLabs.Platform.Device and XLabs.Platform.Services (package XLabs.Platform): the
// device and display the Android head registers, and the network service it registers.
namespace XLabs.Platform.Device
{
	using XLabs.Platform.Services;

	/// <summary>
	/// The phone the app runs on.
	/// </summary>
	public interface IDevice
	{
		string Id { get; }
		string Name { get; }
		string Manufacturer { get; }
		string FirmwareVersion { get; }
		IDisplay Display { get; }
		INetwork Network { get; }
	}

	/// <summary>
	/// The screen: dots per inch on each axis and the scale from pixels to device-independent
	/// units (the units Forms sizes views in), e.g. 3 for a 480 dpi Android screen.
	/// </summary>
	public interface IDisplay
	{
		double Xdpi { get; }
		double Ydpi { get; }
		double Scale { get; }
	}
}

namespace XLabs.Platform.Services
{
	/// <summary>
	/// The device's network service. The app registers it and calls none of its members.
	/// </summary>
	public interface INetwork
	{
	}
}
