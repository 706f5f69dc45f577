namespace Pelvafen.Drawings {
    using System.Drawing;

    /// <summary>
    /// Defines the common interface for a vector image.
    /// </summary>
    public interface IVectorImage {
        int Width {get; set;}
        int Height {get; set;}
        /// <summary>
        /// Draws with the image's top-left corner at locx, locy.
        /// </summary>
        void DrawToGraphics(Graphics g, int locx, int locy);
        System.Data.DataSet SaveToDataSet();
    }
}
