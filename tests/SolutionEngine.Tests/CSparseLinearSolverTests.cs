/*
 * Checks that disposing a CSparseLinearSolver lets its factorization be garbage collected.
 * FactorAndWatch factors a 2×2 diagonal matrix, reads the private csn pointer, resolves the
 * GCHandle stored there and keeps only a weak reference to its target. After Dispose and a full
 * collection, that reference must be dead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixvoto.Math;
using SimCentral.Server.Windows;
using Xunit;

namespace SolutionEngine.Tests
{
    public class CSparseLinearSolverTests
    {
        [Fact]
        public void DisposeReleasesTheFactorization()
        {
            var solver = new CSparseLinearSolver(new SparseMatrix(2, 2, new List<MatrixValue> { new MatrixValue(0, 0, 2.0), new MatrixValue(1, 1, 4.0) }));
            // FactorAndWatch is marked NoInlining so none of its locals stay in this frame as
            // strong references that could keep the factorization alive.
            WeakReference factorization = FactorAndWatch(solver);

            solver.Dispose();
            // Collect, wait for finalizers, then collect again, so objects freed only after a
            // finalizer has run are also gone before IsAlive is read.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(factorization.IsAlive);
        }

        /// <summary>
        /// Factors and returns a weak reference to the factorization that the solver's csn handle
        /// holds; the pointer field is read by a dynamic method, as Mono's reflection can't box it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference FactorAndWatch(CSparseLinearSolver solver)
        {
            Assert.True(solver.Factor());
            // The dynamic method is owned by CSparseLinearSolver and skips visibility checks (the
            // true argument), so its IL may load the private csn field.
            var readCsn = new DynamicMethod("csn", typeof(IntPtr), new[] { typeof(CSparseLinearSolver) }, typeof(CSparseLinearSolver), true);
            ILGenerator il = readCsn.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, typeof(CSparseLinearSolver).GetField("csn", BindingFlags.NonPublic | BindingFlags.Instance));
            il.Emit(OpCodes.Ret);
            var csn = (IntPtr)readCsn.Invoke(null, new object[] { solver });
            return new WeakReference(GCHandle.FromIntPtr(Marshal.ReadIntPtr(csn)).Target);
        }
    }
}
