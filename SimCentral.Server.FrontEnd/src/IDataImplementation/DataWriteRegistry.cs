using System.Collections.Concurrent;
using IDataFramework.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation
{
  /// <summary>
  /// This is class to write the registry for write
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class DataWriteRegistry<T> : IDataWriteRegistry<T>
  {
    /// <summary>
    /// Gets the number of items registered in the registry
    /// </summary>
    /// <value>
    /// Request count.
    /// </value>
    public int RequestCount { get; private set; }

    /// <summary>
    /// Gets the count number of processed items
    /// </summary>
    /// <value>
    /// Processed data count.
    /// </value>
    public int ProcessedDataCount { get; private set; }

    /// <summary>
    /// Gets a value indicating whether this instance has data.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has data; otherwise, <c>false</c>.
    /// </value>
    public bool HasData
    {
      // Reflects only queued statuses not yet dequeued.
      get
      {
        return !dataQueue.IsEmpty;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is write finished.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is write finished; otherwise, <c>false</c>.
    /// </value>
    public bool IsWriteFinished { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is processing finished.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is processing finished; otherwise, <c>false</c>.
    /// </value>
    public bool IsProcessingFinished
    {
      get
      {
        // True once as many statuses have been dequeued as were requested, e.g. 3 requested and 3
        // read; a request count of 0 is finished at once.
        return this.RequestCount == this.ProcessedDataCount;
      }
    }

    /// <summary>
    /// The data to be stored
    /// </summary>
    private readonly ConcurrentQueue<T> dataQueue = new ConcurrentQueue<T>();

    /// <summary>
    /// Initializes a new instance of the <see cref="DataWriteRegistry{T}"/> class.
    /// </summary>
    /// <param name="requestCount">The request count.</param>
    public DataWriteRegistry(int requestCount)
    {
      // Fixed at creation; later enqueues on the same registry do not raise it.
      this.RequestCount = requestCount;
    }

    /// <summary>
    /// Enqueues the specified write description object
    /// </summary>
    /// <param name="writeDescription"></param>
    public void Enqueue(T writeDescription)
    {
      this.dataQueue.Enqueue(writeDescription);
    }

    /// <summary>
    /// Tries to remove the oldest item on queue and passes it out with the out variable
    /// </summary>
    /// <param name="writeDescription"></param>
    /// <returns></returns>
    public bool TryDequeue(out T writeDescription)
    {
      bool result = this.dataQueue.TryDequeue(out writeDescription);
      if (result)
      {
        // Only successful dequeues count, so an empty queue never advances processing.
        this.ProcessedDataCount++;
      }

      return result;
    }
  }
}
