using System.Collections.ObjectModel;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// Represents a single unary filter expression.
    /// </summary>
    public class InequalityExpression : FilterEntity
    {
        /// <summary>
        /// Gets or sets name of the property 
        /// </summary>
        public string Attribute { get; set; }

        /// <summary>
        /// Gets or sets operator used in the expression
        /// </summary>
        public Operator Operator { get; set; }


        /// <summary>
        /// Gets or sets the single value for the operand
        /// </summary>
        public object Operand
        {
            get
            {
                // Reading this throws if Operands is null or empty, and with several operands only
                // the first one is returned.
                return this.Operands[0];
            }

            set
            {
                // Setting the value replaces any existing Operands with a new one-item collection.
                this.Operands = new Collection<object> { value };
            }
        }

        /// <summary>
        /// Gets or sets the collection of values for the operand
        /// </summary>
        public Collection<object> Operands { get; set; } 


    }
}
