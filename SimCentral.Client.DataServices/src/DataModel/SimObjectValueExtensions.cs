namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Sends a value held as an object (a parameter's value) under the kind it has: a number as a
    /// double, an integer, a flag, else its text.
    /// </summary>
    public static class SimObjectValueExtensions
    {
        public static Task<bool> UpdateValueOnServer(this ISimObject simObject, string key, object value)
        {
            switch (value)
            {
                case double number:
                    return simObject.UpdateValueOnServer(key, (double?)number);
                case int integer:
                    return simObject.UpdateValueOnServer(key, (int?)integer);
                case bool flag:
                    return simObject.UpdateValueOnServer(key, flag);
                default:
                    return simObject.UpdateValueOnServer(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
