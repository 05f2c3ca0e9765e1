using System;
using SimCentral.Server.LibraryManagement.Engineering.Helps;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    public partial class Library
    {
        /// <summary>
        /// The library's help is made when it is first read.
        /// </summary>
        private void InitializeHelpObject()
        {
            this.help = new Lazy<Help>(() => new Help(this));
        }
    }
}
