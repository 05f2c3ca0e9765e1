/*
 * Collects objects in _clean_up_list and, on explicit disposal, disposes each one that implements
 * IDisposable. MarshalString and the static MarshalHelper.marshal_as both build a managed string
 * from a std.bg pointer through Module1.aqb.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		private void CleanUp()
		{
			// Entries that do not implement IDisposable are skipped.
			foreach (object item in _clean_up_list)
			{
				IDisposable disposable = item as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			GC.KeepAlive(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only explicit disposal runs CleanUp; when disposing is false nothing is released.
			if (disposing)
			{
				CleanUp();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		public unsafe string MarshalString(std.bg* _from)
		{
			string result = Module1.aqb(_from);
			GC.KeepAlive(this);
			return result;
		}

		public class ContextTag
		{
		}

		public class MarshalHelper
		{
			public static unsafe string marshal_as(std.bg* _from, LinkedList<object> _clean_up_list)
			{
				return Module1.aqb(_from);
			}
		}
	}
}
