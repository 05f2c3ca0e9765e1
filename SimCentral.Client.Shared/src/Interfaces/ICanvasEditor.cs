/*
 * Describes a disposable canvas editor that takes settings, holds a data context and synchronizes
 * its document asynchronously.
 */
using System;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Interfaces
{
    public interface ICanvasEditor : IDisposable
    {
        void Initialize(IEditorSetting settings);
        void SetDataContext(object dataContext);
        object GetDataContext();
        Task SynchronizeDocument();
    }
}
