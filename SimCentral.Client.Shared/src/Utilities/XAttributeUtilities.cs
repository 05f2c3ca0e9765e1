/*
 * Reads an XAttribute value while tolerating a null attribute: a null attribute yields the
 * supplied default, or null when no default is given.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace SimCentral.Client.Shared.Utilities;

public static class XAttributeUtilities
{
    public static String SafeValue(this XAttribute attribute, String defaultValue)
    {
        return attribute?.Value ?? defaultValue;
    }

    public static String SafeValue(this XAttribute attribute)
    {
        return attribute.SafeValue(null);
    }
}
