using System.Drawing;

namespace BatchEditOfficeProperties
{
    /// <summary>
    /// Images of the buttons: blank placeholders, the program's own art is not part of this project
    /// </summary>
    internal class ImageResources
    {
        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        public static Bitmap exit { get { return Blank(16); } }
        public static Bitmap key1 { get { return Blank(16); } }
        public static Bitmap arrow_right_blue { get { return Blank(16); } }
        public static Bitmap cart_icon_b_24 { get { return Blank(24); } }
    }
}
