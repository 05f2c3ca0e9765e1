namespace RtsTaskCommon
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    using SimCentral.Shared.ProcessSupport;

    [ExcludeFromCodeCoverage]
    [GeneratedCode("Auto-generated code", "0.0.0.0")]
    public class OsProcess : IOsProcess
    {
        public Process Process { get; }

        public OsProcess(Process process)
        {
            this.Process = process;
        }

        public bool StartProcess(bool asChild)
        {
            bool started = this.Process.Start();
            if (asChild)
            {
                ChildProcessTracker.AddProcess(this.Process);
            }

            return started;
        }

        public void WaitForInputIdle()
        {
            this.Process.WaitForInputIdle();
        }

        public void WaitForExit()
        {
            this.Process.WaitForExit();
        }

        public bool HasExited => this.Process.HasExited;

        public int Id => this.Process.Id;

        public int ExitCode => this.Process.ExitCode;
    }
}
