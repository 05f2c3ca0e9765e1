namespace Ixvoto.Utilities.DependencyContainer
{
    /// <summary>
    /// </summary>
    /// <remarks>chose to use a fluent method vs. a property, since there might sometimes be a big cost in going from T to TU</remarks>
    public interface ISetContext<out T, in TU>
    {
        /// <summary>
        /// Sets the context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>interface / base type to allow for chaining and proper covariance</returns>
        T With(TU context);
    }
}
