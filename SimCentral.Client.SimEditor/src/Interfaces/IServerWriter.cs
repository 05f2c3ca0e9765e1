using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Threading.Tasks;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Defines a common interface used to serialize model data and messages and flush to the server. 
    /// </summary>
    public interface IServerWriter : IDisposable
    {
        /// <summary>
        /// Queue a model for serialization and send to the server as a message.
        /// This method is intended to be used for queueing models with messages to be 
        /// flushed in a batch.
        /// </summary>
        /// <param name="modifiedModel">The <see cref="IGraphicalObject"/> to queue.</param>
        /// <returns>A representing asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the session is not connected.</exception>
        Task QueueModelForGraphicalChange(IGraphicalObject modifiedModel);

        /// <summary>
        /// Queue a model for serialization with its style and send to the server as a message.
        /// This method is intended to be used for queueing models with messages to be 
        /// flushed in a batch.
        /// </summary>
        /// <param name="modifiedModel">The <see cref="IGraphicalObject"/> to queue.</param>
        /// <returns>A representing asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the session is not connected.</exception>
        Task QueueModelForGraphicalChange(IGraphicalObject modifiedModel, string styleName, string styleValue);

        /// <summary>
        /// Flushes all the model queues to the server.
        /// </summary>
        /// <returns>The <see cref="Task"/> of the underlying asynchronous operation.</returns>
        Task Flush();

        /// <summary>
        /// Idle loop waiting for a model in the queue to become idle. The method should block only long enough to elapse
        /// the idle period monitored by the underlying disposable. Once a writeable task is elapses say that there is in the queue that is writeable, i.e. idle.
        /// </summary>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        Task<Boolean> GetNextWriteTask();
    }
}
