using System.Printing;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Print
{
    /// <summary>
    /// Page size entry with height, width, media name, unit and a display name.
    /// </summary>
    public class PageInfo
    {
        public PageInfo(int height, int width, PageMediaSizeName pageName, PaperSizeUnit paperSizeUnits, string displayName)
        {
            this.Height = height;
            this.Width = width;
            this.PageName = pageName;
            this.PaperSizeUnit = paperSizeUnits;
            this.UserName = displayName;
        }
        public int Height { get; }
        public int Width { get; }
        public PageMediaSizeName PageName { get; }
        public string UserName { get; }

        /// <summary>
        /// Unit in which the Paper Size is defined.
        /// Might be useful when saving the units along with the paper size to re-use when loading paper sizes again. 
        /// </summary>
        public PaperSizeUnit PaperSizeUnit { get; }
    }
}
