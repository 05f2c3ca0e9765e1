namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// The ISimShape interface.
    /// </summary>
    public interface ISimShape : IGraphicalObject
    {
        /// <summary>
        /// Updates the shape.
        /// </summary>
        /// <param name="strings">The string values of the shape.</param>
        /// <param name="doubles">The double values of the shape.</param>
        /// <returns>True or false.</returns>
        bool UpdateShape(Dictionary<string, string> strings, Dictionary<string, double> doubles);

        /// <summary>
        /// The graphical properties of a shape.
        /// </summary>
        public enum SimShapeGraphicalProperties
        {
            /// <summary>
            /// The Text.
            /// </summary>
            Text
        }
    }
}
