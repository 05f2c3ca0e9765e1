/*
 * Enumerates kinds of timestamp specification. Invalid is zero, so a default-initialized value
 * reads as Invalid, and the other values are fixed from 1 to 10.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace RtsTaskCommon
{
    public enum TimeStampsType
    {
        Invalid = 0,
        Default = 1,
        ExplicitDefault = 2,
        ImplicitDefault = 3,
        File = 4,
        ImplicitFile = 5,
        Range = 6,
        ImplicitRange = 7,
        Single = 8,
        ImplicitSingle = 9,
        ExplicitTimeStamp = 10,
    }
}
