/*
 * Runs the given action when disposed, so a using block can release state taken earlier, as
 * SelectedFlow does.
 */
namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;

    internal sealed class Cleanup : IDisposable
    {
        private readonly Action _action;

        public Cleanup(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            _action.Invoke();
        }
    }
}
