/*
 * Gives List<Style> a plain non-generic name, which XAML markup can create and fill with Style
 * elements.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Syncfusion.UI.Xaml.Diagram;
using System.Windows.Markup;
using DataTemplate = System.Windows.DataTemplate;
using Syncfusion.UI.Xaml.Diagram.Rounting;
using Syncfusion.Shared;
using Syncfusion.UI.Xaml;

namespace SimCentral.Client.SimEditor.View
{
    public class StyleCollection : List<Style>
    {
    }
}
