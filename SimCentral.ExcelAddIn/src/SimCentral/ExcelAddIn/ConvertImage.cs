using ImgConvert = System.Windows.Forms.AxHost;
using stdole; // Request a reference to OLE Automation v2.0 in the C# Solution Explorer.use substitute iPicture defined
using System;
using System.Drawing;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Interop;

namespace SimCentral.ExcelAddIn
{
    // requires a reference to OLE Automation


    public sealed class ConvertImage : ImgConvert
    {

        // hide constructors that are not interesting for us
        private ConvertImage() : base(null) { }

        // Converts a Image class object of the namespace System.Image to an IPictureDispClass
        public static stdole.IPictureDisp Convert(Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }



        public static ImageInfo LoadNextGenIco()
        {
            var test = PackUriHelper.UriSchemePack;
            System.Drawing.Image imageNextGen =
                            System.Drawing.Image.FromStream(
                              Application.GetResourceStream(
                              new Uri("pack://application:,,,/SimCentral.ExcelAddIn;component/Images/NextGen.ico", UriKind.RelativeOrAbsolute)
                              ).Stream
            );


            // Works on a copy so the original icon keeps its colours for Image.
            var btm_nextgen = new Bitmap(imageNextGen);
            // The top-left pixel is taken as the background colour; any pixel exactly equal to it
            // is treated as background.
            Color oldColor = btm_nextgen.GetPixel(0, 0);

            // Loop for each pixel of the bitmap
            for (int x = 0; x < btm_nextgen.Width; x++)
            {
                for (int y = 0; y < btm_nextgen.Height; y++)
                {
                    //Pixels matching the top-left colour become white, all others black
                    Color pixel = btm_nextgen.GetPixel(x, y);
                    btm_nextgen.SetPixel(x, y, pixel == oldColor ? Color.White : Color.Black);
                }
            }

            // Image and Mask share the icon's size, so the mask lines up pixel for pixel.
            return new ImageInfo
            {
                Image = Convert(imageNextGen),
                Mask = Convert(btm_nextgen),
            };
        }

        public struct ImageInfo
        {
            public stdole.IPictureDisp Image { get; set; }
            public stdole.IPictureDisp Mask { get; set; }
        }
    }
}
