/*
 * Wraps an IOKit iterator handle, pulling successive objects after checking that it is neither
 * disposed nor zero.
 */
using System;

namespace MonoMac.IOKit {
	
	public class IOIterator : IOObject {

		public IOIterator (IntPtr handle) : base (handle)
		{
		}

		public IOObject Next() {
			if (disposedValue) {
				throw new ObjectDisposedException ("handle");
			}
			if (handle == IntPtr.Zero) {
				throw new InvalidOperationException ("Can not iterate over uninitialized objects.");
			}
			// Callers such as the modem scan treat a null result as the end.
			return IOKitFramework.IOIteratorNext (this);
		}
	}
}
