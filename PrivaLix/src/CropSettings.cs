using System;

namespace PrivaLix
{
    /// <summary>
    /// Crop page options. The ratio is AspectRatioX:AspectRatioY; for example, 16 and 9 give a 16:9
    /// crop. CropShape defaults to Rectangle because it is the enum's first member.
    /// </summary>
    public class CropSettings
    {
        /// <summary>
        /// Specify the shape for cropping. Default shape is rectangle
        /// </summary>
        public CropShapeType CropShape { get; set; }

        /// <summary>
        /// Specify aspect ratio x value to control cropping.
        /// </summary>
        public int AspectRatioX { get; set; }

        /// <summary>
        /// Specify aspect ratio y value to control cropping.
        /// </summary>
        public int AspectRatioY { get; set; }

        /// <summary>
        /// Gets or sets cropping page title. This is the title shown on the top navigation bar.
        /// </summary>
        public string PageTitle { get; set; }

        /// <summary>
        /// Enum for setting crop view shape.
        /// </summary>
        public enum CropShapeType
        {
            /// <summary>
            /// Rectangle
            /// </summary>
            Rectangle,
            /// <summary>
            /// Oval/Cirle
            /// </summary>
            Oval
        }
    }
}
