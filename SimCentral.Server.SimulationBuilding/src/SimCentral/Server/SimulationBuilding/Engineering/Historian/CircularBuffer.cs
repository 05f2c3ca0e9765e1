/*
 * Keeps the most recent items in a fixed-size ring that both DataContract and Json.NET can
 * serialize. latestIndex marks the last written slot and is -1 when empty. Add advances it and
 * wraps to 0 past the end; from then on it records each overwritten item in OverFlowedItem. Remove
 * writes a value into the current slot and steps back one slot.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [JsonObject(IsReference = false), DataContract]
    public class CircularBuffer<T>
    {
        [DataMember]
        [JsonProperty(PropertyName = Constants.BufferSize)]
        private readonly int bufferSize;

        [DataMember]
        [JsonProperty(PropertyName = Constants.Buffer)]
        private readonly T[] buffer;

        [DataMember]
        [JsonProperty(PropertyName = Constants.LatestIndex)]
        private int latestIndex;

        [DataMember]
        [JsonProperty(PropertyName = Constants.BufferFull)]
        private bool bufferFull;

        [DataMember]
        [JsonProperty(PropertyName = Constants.OverFlowedItem)]
        private T overflowedItem;

        [DataMember]
        private readonly T defaultValue;

        /// <summary>
        /// With size 4, after three adds latestIndex is 2 and Count is 3; after a fifth add the
        /// buffer is full and Count stays 4.
        /// </summary>
        public int Count => this.BufferFull ? this.bufferSize : this.LatestIndex + 1;

        public int LatestIndex => this.latestIndex;

        public bool BufferFull
        {
            get => this.bufferFull;
            set => this.bufferFull = value;
        }

        public T OverFlowedItem => this.overflowedItem;

        public CircularBuffer(int size)
        {
            this.bufferSize = size;
            this.latestIndex = -1;
            this.buffer = new T[this.bufferSize];
        }

        /// <summary>
        /// Starts at the given index with every slot and the overflow item set to def, which Clear
        /// later writes back; the size-only constructor leaves that value as default(T).
        /// </summary>
        public CircularBuffer(int latestIndex, int size, T def)
        {
            this.bufferSize = size;
            this.latestIndex = latestIndex;
            this.buffer = Enumerable.Repeat(def, this.bufferSize).ToArray();
            this.overflowedItem = def;
            this.defaultValue = def;
        }

        /// <summary>
        /// With size 3 and latestIndex 2, the index becomes 3 and equals the size, so it wraps to 0
        /// and the buffer is marked full; slot 0's oldest item is kept in OverFlowedItem before
        /// being overwritten.
        /// </summary>
        public void Add(T item)
        {
            this.latestIndex = this.LatestIndex + 1;
            if (this.LatestIndex == this.bufferSize)
            {
                this.bufferFull = true;
                this.latestIndex = 0;
            }

            if (this.bufferFull)
            {
                this.overflowedItem = this.buffer[this.latestIndex];
            }

            this.buffer[this.LatestIndex] = item;
        }

        /// <summary>
        /// On an empty buffer the index is -1, so the write throws IndexOutOfRangeException;
        /// stepping back from 0 wraps to the last slot.
        /// </summary>
        public void Remove(T item)
        {
            this.bufferFull = false;
            this.buffer[this.LatestIndex] = item;
            this.latestIndex = this.LatestIndex - 1;
            if (this.LatestIndex < 0)
            {
                this.latestIndex = this.bufferSize - 1;
            }
        }

        public void Clear()
        {
            this.latestIndex = -1;
            this.bufferFull = false;
            for (int i = 0; i < this.buffer.Length; i++)
            {
                this.buffer[i] = this.defaultValue;
            }
        }

        /// <summary>
        /// Indexes raw slot positions, not age order.
        /// </summary>
        public T this[int index] => this.buffer[index];
    }
}
