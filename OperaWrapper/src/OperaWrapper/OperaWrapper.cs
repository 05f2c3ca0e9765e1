/*
 * Public disposable wrapper holding numeric solver settings, a solve status code, error text, and
 * pointers to a native OptimizableModel and SLV.NLPSolver_OPERA. Callers read results through
 * GetSolvedStatus, GetSolvedStatusAsBool and GetErrorMessage. Destructor and both Dispose paths
 * release the native memory through CleanUpUnmanagedMemory.
 */
using System;
using System.Runtime.ExceptionServices;

namespace OperaWrapper
{

    public partial class OperaWrapper : IDisposable
    {
        private int theSize;
        private int OptimizationMethod;
        private int TraceLevel;
        private int MaxOptIterations;
        private int CreepType;
        private double CreepFactor;
        private int CreepIterations;
        private double InitialHessianDiag;
        private double ConstraintTolerance;
        private double ObjectiveTolerance;
        private double TrustBoundFrac;
        private double FastStoppingCriteriaTolerance;

        private int solvedStatus;
        private string errorMessages;

        private unsafe OptimizableModel* optimizableModel;
        private unsafe SLV.NLPSolver_OPERA* operaSolver;

        private void Destructor()
        {
            this.CleanUpUnmanagedMemory();
        }

        public int GetSolvedStatus()
        {
            return this.solvedStatus;
        }

        public bool GetSolvedStatusAsBool()
        {
            // Status 3 or 4 maps to true; any other code, including 0 while the field is unset,
            // maps to false.
            switch (this.solvedStatus)
            {
                case 3:
                    return true;
                case 4:
                    return true;
            }
            return false;
        }

        public string GetErrorMessage()
        {
            return this.errorMessages;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag does not change the outcome: both branches call
            // CleanUpUnmanagedMemory.
            if (disposing) {
                this.CleanUpUnmanagedMemory();
            } else {
                this.CleanUpUnmanagedMemory();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to finalize this object once its native memory has been
            // released.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
