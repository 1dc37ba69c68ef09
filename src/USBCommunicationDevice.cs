/*
 * Holds one USB communication device's port name, descriptive strings, caption and numeric vendor
 * and product IDs.
 */
namespace MonoMac.IOKit {

	public class USBCommunicationDevice {
		public string ComName { get; set; }
		public string VendorString { get; set; }
		public string ProductString { get; set; }
		public string Caption { get; set; }
		public int VendorID { get; set; }
		public int ProductID { get; set; }
	}
}
