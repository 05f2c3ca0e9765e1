using System;
using System.Linq.Expressions;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// Compiles an expression into a function, with built-in caching and diag-code optimization.
    /// </summary>
    /// <typeparam name="T">Function signature</typeparam>
    public class DeferredCompile<T>
    {
        /// <summary>
        /// With diagnostic optimization flags on, compilation happens immediately. Otherwise it
        /// waits for the first Func read.
        /// </summary>
        public DeferredCompile(Expression<T> expression)
        {
            //
            // Special Case: For functions that are called repeatedly, compile could be a serious performance hit.
            // Diag-code on may significantly improve performance.
            //
            if (LogUtilities.DiagCodeOptimizationOff1.IsDiagnosticFlagsOn)
            {
                func = expression.CompileEx();
                // Setting this marks compile as done, so the getter never reads the expression,
                // which stays null on this path.
                compileAttempted = true;
                return;
            }

            // Defer compile
            this.expression = expression;
        }

        /// <summary>
        /// Get a function that may have been previously compiled and cached.
        /// </summary>
        public T Func
        {
            get
            {
                // Checked outside the lock, so reads after the first compile do not pay for
                // locking.
                if (func != null)
                    return func;

                //
                // This value takes about 0.200 seconds from the time the expression is passed into the constructor until
                // control is returned here. The price is paid on either the class constructor (if diag-codes are on), or
                // a little later.
                //
                lock (sync)
                {
                    // Compile is attempted at most once. If it yields null, later reads return
                    // null instead of retrying.
                    if (!compileAttempted && func == null)
                    {
                        compileAttempted = true;
                        func = expression.CompileEx();
                        // Drops the expression tree once it has been compiled, so its memory can
                        // be reclaimed.
                        expression = null;
                    }

                    return func;
                }
            }
        }

        private readonly object sync = new object();
        private bool compileAttempted;
        private Expression<T> expression;
        private T func;
    }
}
