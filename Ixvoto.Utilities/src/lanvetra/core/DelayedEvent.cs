using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.CodeDom.Compiler;

namespace lanvetra.core
{
    [ExcludeFromCodeCoverage]
    [GeneratedCode("Exclude from Code Metrics Calculation - 3rd party code", "0.0.0.0")]
    public class DelayedEvent
    {
        public System.DateTime InitTime { get; set; }

        public DelayedEvent(FileSystemEventArgs args)
        {
            _delayed = false;
            _args = args;

            InitTime = System.DateTime.UtcNow;
        }

        public FileSystemEventArgs Args => _args;

        public bool Delayed
        {
            get
            {
                return _delayed;
            }

            set
            {
                _delayed = value;
            }
        }

        public virtual bool IsDuplicate(object obj)
        {
            if ((obj as DelayedEvent) == null)
                return false;

            FileSystemEventArgs args1 = this._args;
            RenamedEventArgs e1 = this._args as RenamedEventArgs;
            FileSystemEventArgs args2 = (obj as DelayedEvent)._args;
            RenamedEventArgs e2 = (obj as DelayedEvent)._args as RenamedEventArgs;

            if (args1 != null && args2 != null && args1.ChangeType == args2.ChangeType && (args1.FullPath == args2.FullPath && args1.Name == args2.Name) && (e1 == null && e2 == null || e1 != null && e2 != null && e1.OldFullPath == e2.OldFullPath && e1.OldName == e2.OldName))
                return true;

            return args1 != null && args2 != null && (args1.ChangeType == WatcherChangeTypes.Created && args2.ChangeType == WatcherChangeTypes.Changed && args1.FullPath == args2.FullPath) && args1.Name == args2.Name;
        }

        private readonly FileSystemEventArgs _args;

        private bool _delayed;
    }
}
