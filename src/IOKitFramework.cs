/*
 * Wraps IOKit and CoreFoundation calls to find modem-type serial clients, find the USB device
 * above a registry entry, and read string or integer properties. FindModems returns an iterator,
 * or null if matching fails. IOIteratorNext steps through it until it yields null. GetUSBDevice
 * walks up the IOService plane from an entry, and GetModemPath and the property readers read
 * values from the entries found.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MonoMac.IOKit {

	public static class IOKitFramework {
		const string IOKit = "/System/Library/Frameworks/IOKit.framework/IOKit";
		const string CoreFoundation = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
		const uint kCFStringEncodingUTF8 = 0x08000100;
		const long kCFNumberSInt32Type = 3;

		[DllImport (IOKit)] static extern IntPtr IOServiceMatching (string name);
		[DllImport (IOKit)] static extern int IOServiceGetMatchingServices (IntPtr masterPort, IntPtr matching, out IntPtr iterator);
		[DllImport (IOKit)] static extern IntPtr IOIteratorNext (IntPtr iterator);
		[DllImport (IOKit)] static extern int IOObjectRelease (IntPtr handle);
		[DllImport (IOKit)] static extern bool IOObjectConformsTo (IntPtr handle, string className);
		[DllImport (IOKit)] static extern int IORegistryEntryGetParentEntry (IntPtr handle, string plane, out IntPtr parent);
		[DllImport (IOKit)] static extern IntPtr IORegistryEntryCreateCFProperty (IntPtr handle, IntPtr key, IntPtr allocator, uint options);
		[DllImport (CoreFoundation)] static extern IntPtr __CFStringMakeConstantString (string cString);
		[DllImport (CoreFoundation)] static extern void CFDictionarySetValue (IntPtr dictionary, IntPtr key, IntPtr value);
		[DllImport (CoreFoundation)] static extern byte CFStringGetCString (IntPtr cfString, StringBuilder buffer, long bufferSize, uint encoding);
		[DllImport (CoreFoundation)] static extern byte CFNumberGetValue (IntPtr number, long numberType, out int value);
		[DllImport (CoreFoundation)] static extern void CFRelease (IntPtr cf);

		public static IOIterator FindModems ()
		{
			var matching = IOServiceMatching ("IOSerialBSDClient");
			// Narrows the match from every serial BSD client to those whose client type is the
			// modem stream.
			CFDictionarySetValue (matching, __CFStringMakeConstantString ("IOSerialBSDClientType"), __CFStringMakeConstantString ("IOModemSerialStream"));
			// A zero master port selects the default port; any nonzero return code is treated as
			// failure.
			if (IOServiceGetMatchingServices (IntPtr.Zero, matching, out IntPtr iterator) != 0) {
				return null;
			}
			return new IOIterator (iterator);
		}

		public static IOObject IOIteratorNext (IOIterator iterator)
		{
			var handle = IOIteratorNext (iterator.Handle);
			// A zero handle means the iterator is exhausted, so callers loop until null.
			return handle == IntPtr.Zero ? null : new IOObject (handle);
		}

		public static void IOObjectRelease (IOObject ioObject)
		{
			IOObjectRelease (ioObject.Handle);
		}

		public static string GetModemPath (IOObject modem)
		{
			return modem.GetCFPropertyString ("IOCalloutDevice");
		}

		public static IOObject GetUSBDevice (IOObject entry)
		{
			// Returns null when no parent exists in the IOService plane, such as at the registry
			// root.
			if (IORegistryEntryGetParentEntry (entry.Handle, "IOService", out IntPtr parent) != 0) {
				return null;
			}
			var parentEntry = new IOObject (parent);
			if (IOObjectConformsTo (parent, "IOUSBDevice")) {
				return parentEntry;
			}
			// Each non-matching parent is disposed once the recursion returns, while the matching
			// one goes undisposed to the caller. Example: client → A (not USB) → B (USB) disposes
			// A and returns B.
			using (parentEntry) {
				return GetUSBDevice (parentEntry);
			}
		}

		/// <summary>
		/// value stays null when the property is absent or cannot be converted into the
		/// 256-character UTF-8 buffer.
		/// </summary>
		public static void GetCFPropertyString (IOObject entry, string keyName, out string value)
		{
			value = null;
			var property = IORegistryEntryCreateCFProperty (entry.Handle, __CFStringMakeConstantString (keyName), IntPtr.Zero, 0);
			if (property != IntPtr.Zero) {
				var buffer = new StringBuilder (256);
				if (CFStringGetCString (property, buffer, buffer.Capacity, kCFStringEncodingUTF8) != 0) {
					value = buffer.ToString ();
				}
				// The property was obtained through a Create call, so it is released here on every
				// non-null path.
				CFRelease (property);
			}
		}

		public static int GetCFPropertyInt (IOObject entry, string keyName)
		{
			// Stays 0 when the property is absent.
			int value = 0;
			var property = IORegistryEntryCreateCFProperty (entry.Handle, __CFStringMakeConstantString (keyName), IntPtr.Zero, 0);
			if (property != IntPtr.Zero) {
				CFNumberGetValue (property, kCFNumberSInt32Type, out value);
				CFRelease (property);
			}
			return value;
		}
	}
}
