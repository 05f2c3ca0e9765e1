/*
 * Defines an attached string property named Geometry that any UIElement can carry, with accessors
 * to set and read it and a check for whether it holds a value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace SimCentral.Client.Shared.Public;

public static class OutlinePath
{
    public static readonly DependencyProperty GeometryProperty = DependencyProperty.RegisterAttached("Geometry", typeof(string), typeof(OutlinePath));

    public static void SetGeometry(UIElement element, string value) => element.SetValue(GeometryProperty, value);

    public static string GetGeometry(UIElement element) => (string)element.GetValue(GeometryProperty);

    public static bool IsGeometrySet(UIElement element)
    {
        var value = element.GetValue(GeometryProperty);
        // An unset property and an explicit null both count as not set.
        return value != DependencyProperty.UnsetValue && value is not null;
    }
}
