/*
 * Translates between an optional border style and an integer index for WPF data binding. The
 * constructor registers each style and index pair in the base map, and the two interface methods
 * unbox the binding value and pass it to the base lookup.
 */
using System;
using System.Globalization;

using SimCentral.Client.DataServices.Helpers;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using System.Windows.Data;
using Ixvoto.Utilities.Errors;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.ViewModel.PortEditor
{
    [ValueConversion(typeof(Nullable<BorderStyle>), typeof(int))]
    public class LineBorderStyleConverter : BasicMapConverter<Nullable<BorderStyle>, int>, IValueConverter
    {
        public LineBorderStyleConverter()
        {
            Map(BorderStyle.Solid, 0);
            Map(BorderStyle.Dashed, 1);
            Map(BorderStyle.Dot, 2);
            Map(BorderStyle.DashDot, 3);
            Map(BorderStyle.DashDotDot, 4);
            // A missing border style gets -1, outside the 0 to 4 range used by the named styles,
            // so null still has its own index.
            Map(null, -1);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null object unboxes to a null Nullable<BorderStyle>, which the map pairs with -1.
            return base.Convert((Nullable<BorderStyle>)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return base.ConvertBack((int)value);
        }
    }
}
