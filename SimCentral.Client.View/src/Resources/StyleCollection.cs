/*
 * A plain list of WPF Style objects with a public parameterless constructor.
 */
using System.Collections.Generic;
using System.Windows;

namespace SimCentral.Client.View.Resources
{
    public class StyleCollection : List<Style>
    {
        public StyleCollection()
        {
        }
    }
}
