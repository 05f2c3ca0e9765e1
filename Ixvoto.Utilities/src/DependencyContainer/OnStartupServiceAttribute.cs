/*
 * Exports a class as IDisposable under the "OnStartup" contract, which MefBootstrap requests right
 * after composing, creating the class at startup.
 */
namespace Ixvoto.Utilities.DependencyContainer
{
    #region using System, ...

    using System;
    using System.ComponentModel.Composition;

    #endregion

    /// <summary>
    /// Instantiate this class on startup
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class OnStartupServiceAttribute : ExportAttribute
    {
        public OnStartupServiceAttribute() : base("OnStartup", typeof(IDisposable))
        { }
    }
}
