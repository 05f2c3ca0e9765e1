/*
 * Holds a sequence script's state, its globals and the script file's write time.
 */
using Microsoft.CodeAnalysis.Scripting;
using System;

namespace ScriptHost
{
    public class OuterState
    {
        public ScriptState<object> ScriptState { get; set; }
        public Global Global { get; set; }
        public DateTime LastWriteTime { get; set; }
    }
}
