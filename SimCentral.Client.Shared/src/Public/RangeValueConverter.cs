/*
 * Sorts a bound value into a RangeValues band using four bounds held as dependency properties, so
 * XAML can set or bind them. The two outer bounds are optional and are checked only when they have
 * a value. Only one-way conversion is supported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SimCentral.Client.Shared.Public;

public class RangeValueConverter : DependencyObject, IValueConverter
{
    public static readonly DependencyProperty HighBoundProperty =
        DependencyProperty.Register("HighBound", typeof(double), typeof(RangeValueConverter));

    public static readonly DependencyProperty HighHighBoundProperty =
        DependencyProperty.Register("HighHighBound", typeof(double?), typeof(RangeValueConverter));

    public static readonly DependencyProperty LowBoundProperty =
        DependencyProperty.Register("LowBound", typeof(double), typeof(RangeValueConverter));
    
    public static readonly DependencyProperty LowLowBoundProperty =
        DependencyProperty.Register("LowLowBound", typeof(double?), typeof(RangeValueConverter));

    public double HighBound
    {
        get { return (double)GetValue(HighBoundProperty); }
        set { SetValue(HighBoundProperty, value); }
    }

    public double? HighHighBound
    {
        get { return (double?)GetValue(HighHighBoundProperty); }
        set { SetValue(HighHighBoundProperty, value); }
    }

    public double LowBound
    {
        get { return (double)GetValue(LowBoundProperty); }
        set { SetValue(LowBoundProperty, value); }
    }

    public double? LowLowBound
    {
        get { return (double?)GetValue(LowLowBoundProperty); }
        set { SetValue(LowLowBoundProperty, value); }
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is null)
        {
            // A null input gives null rather than Normal.
            return null;
        }

        // The value is parsed from its string form with current-culture rules; anything that fails
        // to parse falls through to Normal.
        if (double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out var actualValue))
        {
            // Low checks run before high checks, and the outer band before the inner one. With
            // LowLow=10 and Low=20, the value 5 gives LowLow and 15 gives Low. Comparisons are
            // strict, so a value equal to a bound stays in the inner band.
            if (LowLowBound.HasValue)
            {
                if (actualValue < LowLowBound.Value)
                {
                    return RangeValues.LowLow;
                }
            }

            if (actualValue < LowBound)
            {
                return RangeValues.Low;
            }

            // With HighHigh=90 and High=80, the value 95 gives HighHigh, 85 gives High and 80
            // gives Normal.
            if (HighHighBound.HasValue)
            {
                if (actualValue > HighHighBound.Value)
                {
                    return RangeValues.HighHigh;
                }
            }

            if (actualValue > HighBound)
            {
                return RangeValues.High;
            }
        }

        return RangeValues.Normal;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
