using System;

namespace SimCentral.Client.Shared.Utilities;

/// <summary>
/// A data binding failure that the presentation trace reported.
/// </summary>
[Serializable]
public class DataBindingException : Exception
{
    public DataBindingException(string message)
        : base(message)
    {
    }
}
