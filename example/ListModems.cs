/*
 * On non-macOS, points the library's native imports at a stub, then prints each device's port
 * name, caption and vendor:product IDs, tab-separated.
 */
#:project ../src
#:property PublishAot=false
using System.Runtime.InteropServices;
using MonoMac.IOKit;

if (!OperatingSystem.IsMacOS ()) {
	NativeLibrary.SetDllImportResolver (typeof (IOKitFramework).Assembly, (_, _, _) => NativeLibrary.Load ("stubs/libIOKit.so"));
}
foreach (var device in SerialPortIOKit.GetUSBCommunicationDevices ()) {
	Console.WriteLine ("{0}\t{1}\t{2}:{3}", device.ComName, device.Caption, device.VendorID, device.ProductID);
}
