/*
 * Scans IOKit modems and lists those backed by a USB device, with port path, vendor and product
 * names and IDs. Each modem from the iterator, and the USB device found from it, is disposed once
 * its properties are read. Failure tracing follows a settable verbosity level.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace MonoMac.IOKit {

	public static class SerialPortIOKit {
		static TraceVerbosity verbosity = TraceVerbosity.All;
		
		public static TraceVerbosity Verbosity {
			get { return verbosity; }
			set { verbosity = value; }
		}
		
		public static List<USBCommunicationDevice> GetUSBCommunicationDevices ()
		{
			var modemDevices = new List<USBCommunicationDevice> ();
			using (var iterator = IOKitFramework.FindModems()) {
				if (iterator != null) {
					var iocommDevice = iterator.Next();
					// A null from Next ends the scan.
					while (iocommDevice != null) {
						using (iocommDevice) {
							var portPath = IOKitFramework.GetModemPath (iocommDevice);
							// A modem without a path is skipped and logged only at Error verbosity
							// or above, which includes the default All.
							if (String.IsNullOrEmpty (portPath)) {
								if(verbosity >= TraceVerbosity.Error) {
									Trace.TraceError ("Could not get path for modem.\n");
								}
							}
							else {
								using (var usbDevice = IOKitFramework.GetUSBDevice (iocommDevice)) {
									if (usbDevice != null) {
										string vendorString = usbDevice.GetCFPropertyString ("USB Vendor Name");
										string productString = usbDevice.GetCFPropertyString ("USB Product Name");
										int productID = usbDevice.GetCFPropertyInt ("idProduct");
										int vendorID = usbDevice.GetCFPropertyInt ("idVendor");
										// Devices whose idProduct or idVendor reads as zero or
										// negative are left out.
										if(productID > 0 && vendorID > 0) {
											var commDevice = new USBCommunicationDevice {
												ComName = portPath,
												VendorString = vendorString,
												ProductString = productString,
												VendorID = vendorID,
												ProductID = productID,
												Caption = string.Format ("{0} {1}", vendorString, productString)
											};
											modemDevices.Add (commDevice);
										}
									}
								}
							}
						}
						iocommDevice = iterator.Next();
					}
				}
			}
			return modemDevices;
		}

	}

	public enum TraceVerbosity {
		Silent = 0,
		Error = 1,
		ErrorAndWarning = 2,
		All = 3
	}

}
