/*
 * Defines the exception types raised around loading a C++ module, and a process-wide stack of
 * cleanup handlers that runs when the application domain unloads or the process exits.
 * ModuleUninitializer builds its single instance in its static constructor, and that instance
 * hooks both AppDomain events. AddHandler pushes delegates onto the stack under a shared lock, and
 * SingletonDomainUnload later walks the stack under the same lock and calls each handler.
 * ModuleLoadExceptionHandlerException carries a second exception beside the inner one, serializes
 * it under the key NestedException and prints both in ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

using System.Threading;


using System.Security.Cryptography;
using RemoteTDM;

namespace CrtImplementationDetails
{
    /// <summary>
    /// Within this namespace the bare name Exception resolves to this class, which is why the other
    /// types here spell out System.Exception for their base classes and fields.
    /// </summary>
    [Serializable]
    internal class Exception : System.Exception
    {
        // Methods
        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }



    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        // Methods
        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }

        // Fields
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
    }



    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        // Methods
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Type type = typeof(System.Exception);
            string name = "NestedException";
            // Reads back the value GetObjectData stores, so the key and the type here must match
            // what GetObjectData writes.
            this.NestedException = (System.Exception)info.GetValue(name, type);
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
        {
            // innerException goes to the base class as InnerException, while nestedException is
            // held only in this class's own field.
            this.NestedException = nestedException;
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            string name = "NestedException";
            System.Exception nestedException = this.NestedException;
            Type type = typeof(System.Exception);
            // GetObjectValue returns the same reference for a reference-typed object, so the
            // nested exception, possibly null, is stored as it is.
            info.AddValue(name, RuntimeHelpers.GetObjectValue(nestedException), type);
        }

        /// <summary>
        /// Builds a report with the type name and message, then the inner and nested exceptions,
        /// each wrapped in start and end marker lines. Any null part prints as an empty string, so
        /// with no nested exception the nested markers still appear with a blank line between them.
        /// </summary>
        public override string ToString()
        {
            string a;
            if (this.InnerException != null)
            {
                a = this.InnerException.ToString();
            }
            else
            {
                a = string.Empty;
            }
            string a2;
            if (this.NestedException != null)
            {
                a2 = this.NestedException.ToString();
            }
            else
            {
                a2 = string.Empty;
            }
            object[] args = new object[4];
            Type type = base.GetType();
            args[0] = type;
            string message;
            if (this.Message != null)
            {
                message = this.Message;
            }
            else
            {
                message = string.Empty;
            }
            args[1] = message;
            string text;
            if (a != null)
            {
                text = a;
            }
            else
            {
                text = string.Empty;
            }
            args[2] = text;
            string text2;
            if (a2 != null)
            {
                text2 = a2;
            }
            else
            {
                text2 = string.Empty;
            }
            args[3] = text2;
            // The literal is the same text as the formatString constant, so a change to one must
            // be copied to the other.
            return string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", args);
        }

        // Properties
        public System.Exception NestedException
        {
            get
            {
                return this._NestedException;
            }
            set
            {
                this._NestedException = value;
            }
        }

        // Fields
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private System.Exception _NestedException;
    }



    /// <summary>
    /// Because the base is the non-generic Stack, handlers are stored as object and cast back to
    /// EventHandler when they run.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            object @lock = ModuleUninitializer._lock;
            bool lockTaken = false;
            // PrepareConstrainedRegions makes the following try/finally a constrained execution
            // region, so the runtime prepares the finally block in advance and Monitor.Exit can
            // still run under resource pressure.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Enter sets lockTaken only after the lock is held, so the finally releases the
                // lock only when it was actually taken.
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler's target method ahead of time, so it can later be called
                // from the unload path.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// Stack enumeration goes from the top down, so handlers run in reverse order of
        /// registration: pushing A and then B calls B first, then A. Enumerating does not pop any
        /// items.
        /// </summary>
        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            object @lock = ModuleUninitializer._lock;
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // An exception thrown by a handler leaves this loop and skips the remaining
                    // handlers, but the finally blocks still dispose the enumerator and release
                    // the lock.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable;
                    if ((disposable = (enumerator as IDisposable)) != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        // Methods
        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The static constructor finishes before any other member of the class is used, so
            // AddHandler never sees a null lock.
            ModuleUninitializer._lock = new object();
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate is attached to both events, so either event runs the same walk over the
            // stack.
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        // Fields
        private static object _lock;
        /// <summary>
        /// The constructor is private, so this is the only instance and the only stack the unload
        /// events walk.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer;
    }



    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        // Methods
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Leaves the message at the System.Exception default.
        /// </summary>
        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
