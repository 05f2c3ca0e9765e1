/*
 * Pairs a string id with a data item so that vertices are told apart by id alone. Equality and the
 * hash code use only UniqueId, so two values with equal ids but different data collide as keys in
 * VertexCollection.
 */
namespace Ixvoto.Math.Graph
{
    /// <summary>
    /// simple class for verterx value needing a unique name
    /// </summary>
    public class VertexValue<T>
    {
        public VertexValue()
            : this(string.Empty, default(T))
        {
        }

        public VertexValue(string uniqueId, T data)
        {
            this.UniqueId = uniqueId;
            this.Data = data;
        }

        public T Data { get; set; }

        public string UniqueId { get; set; }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a derived instance never equals a base one.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            var valueWithIdentity = (VertexValue<T>)obj;
            var result = (this.UniqueId == valueWithIdentity.UniqueId);
            return result;
        }

        public override int GetHashCode()
        {
            // A null UniqueId throws here.
            var result = UniqueId.GetHashCode();
            return result;
        }

        public override string ToString()
        {
            // Example: id a with data x prints a:x.
            var result = this.UniqueId + ":" + this.Data;
            return result;
        }
    }
}
