/*
 * Holds an IOKit handle, releases it once through Dispose or the finalizer, and reads string or
 * integer properties from it by key.
 */
using System;

namespace MonoMac.IOKit {
	
	
	
	public class IOObject : IDisposable {

		protected IntPtr handle;
		public IntPtr Handle { get { return handle; } }

		protected bool disposedValue = false;

		public IOObject (IntPtr handle)
		{
			this.handle = handle;
		}
		
		~IOObject() {
			Dispose(false);
		}

        public void Dispose() {
			Dispose(true);
			// The handle is already released, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}
		
		protected virtual void Dispose(bool disposing) {
			if(!disposedValue) {
				if(disposing) {
				}
				if(handle != IntPtr.Zero) {
					IOKitFramework.IOObjectRelease(this);
					// Zeroed so Handle no longer exposes the released object.
					handle = IntPtr.Zero;
				}
				disposedValue = true;
			}
		}

		public string GetCFPropertyString(string keyName)
		{
			string str = null;
			IOKitFramework.GetCFPropertyString(this, keyName, out str);
			return str;
		}

		public int GetCFPropertyInt(string keyName)
		{
			return IOKitFramework.GetCFPropertyInt(this, keyName);
		}

	}
}
