/*
 * Disposable holder for a native byte pointer; Destructor, Release and both Dispose branches each
 * hand _ptr to Module1.awz.
 */
using System;
using System.Runtime.ExceptionServices;

namespace msclr.interop
{
	internal class NativePointerHolder : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		private unsafe void Destructor()
		{
			Module1.awz((void*)_ptr);
			GC.KeepAlive(this);
		}

		private unsafe void Release()
		{
			Module1.awz((void*)_ptr);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose(bool disposing)
		{
			// Both branches reach Module1.awz; the disposing branch makes the same call Release
			// makes.
			if (disposing)
			{
				Module1.awz((void*)_ptr);
				GC.KeepAlive(this);
			}
			else
			{
				Release();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
