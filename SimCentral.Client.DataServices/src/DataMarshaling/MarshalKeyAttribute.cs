namespace SimCentral.Client.DataServices.DataMarshaling
{
    using System;

    /// <summary>
    /// Marks a property that the <see cref="Marshaler"/> sets from the server value of the same key
    /// (the property name when no key is given). A value of another type is converted by the
    /// one-argument public static method of the declaring type named by the attribute (from and to
    /// type describe that method; the Marshaler calls it by name).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class MarshalKeyAttribute : Attribute
    {
        public MarshalKeyAttribute()
        {
        }

        public MarshalKeyAttribute(string key)
        {
            this.Key = key;
        }

        public MarshalKeyAttribute(string key, Type fromType, Type toType, string convertMethodDelegateName)
            : this(key)
        {
            this.ConvertMethodDelegateName = convertMethodDelegateName;
        }

        /// <summary>The server key; null for the property name.</summary>
        public string Key { get; }

        /// <summary>The name of the converter method.</summary>
        public string ConvertMethodDelegateName { get; }

        public bool HaveConvertDelegate => !string.IsNullOrEmpty(this.ConvertMethodDelegateName);
    }
}
