/*
 * Stores the reflected property and its attribute exactly as given, with no checks, and exposes
 * both read-only so the pair cannot be split or changed later.
 */
namespace SimCentral.Client.DataServices.DataMarshaling
{
    using System.Reflection;

    /// <summary>
    /// A property marked with <see cref="MarshalKeyAttribute"/>, and its attribute.
    /// </summary>
    public class MarshalKeyPropertyInfo
    {
        public MarshalKeyPropertyInfo(PropertyInfo propertyInfo, MarshalKeyAttribute marshalKeyAttribute)
        {
            this.PropertyInfo = propertyInfo;
            this.MarshalKeyAttribute = marshalKeyAttribute;
        }

        public PropertyInfo PropertyInfo { get; }

        public MarshalKeyAttribute MarshalKeyAttribute { get; }
    }
}
