/*
 * Pairs a pointer to a native token handler with a lazily created, cached managed EventHandler;
 * disposing releases the native handler at most once.
 */
using System;
using System.Runtime.InteropServices;
using Melnovo.Connect.Sdk.Authentication.Legacy.Events;

namespace Melnovo.Connect.Sdk.Authentication.Cli.Legacy.d
{
    public partial class ManagedGetTokenHandler : IDisposable
    {
        private unsafe std.NativeTokenHandler* m_unmanaged;

        private EventHandler<GetTokenEventArgs> m_managed;

        private unsafe void DestroyUnmanaged()
        {
            var unmanaged = m_unmanaged;
            if (unmanaged != null)
            {
                // Clearing the field before destruction makes a repeated DestroyUnmanaged or
                // Dispose call see null and do nothing.
                m_unmanaged = null;
                NativeModule.DestructHandler((std.NativeHandlerBase*)unmanaged);
                // Storage is freed only after the destructor call above has run.
                NativeModule.delete(unmanaged, 64UL);
            }
        }

        public EventHandler<GetTokenEventArgs> GetManaged()
        {
            if (m_managed == null)
            {
                // Built on first request and cached, so every later call returns this same
                // delegate.
                m_managed = new EventHandler<GetTokenEventArgs>(Call);
            }
            return m_managed;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // With false, nothing is released.
            if (A_0)
            {
                DestroyUnmanaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
