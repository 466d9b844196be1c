using PdfSharpCore.Drawing;

namespace SafeFMEA.Models.PdfRepository
{
    /// <summary>
    /// Márgenes que usan como medida la unidad métrica de PDF Sharp,
    /// la cual viene por defecto con dicha cifra de puntos
    /// </summary>
    public struct PdfMargin
    {
        /// <summary>
        /// Margen superior
        /// </summary>
        public double Top;

        /// <summary>
        /// Margen inferior
        /// </summary>
        public double Bottom;

        /// <summary>
        /// Margen izquierdo
        /// </summary>
        public double Left;

        /// <summary>
        /// Margen derecho
        /// </summary>
        public double Right;

        /// <summary>
        /// Value constructor
        /// </summary>
        public PdfMargin(double left, double top, double right, double bottom)
        {
            // Los convertimos desde centímetros
            Top = XUnit.FromCentimeter(top);
            // The constructor takes its arguments in the order left, top, right, bottom, but the
            // fields are stored in a different order. Values are given in centimetres and stored
            // in points, so 1 cm becomes about 28.35 points.
            Left = XUnit.FromCentimeter(left);
            // All the Get methods work in points. Page sizes and positions passed to them must
            // also be in points.
            Right = XUnit.FromCentimeter(right);
            // The content height is pageHeight minus Top minus Bottom. For example, 792 - 14.17
            // (0.5 cm) - 4.25 (0.15 cm) gives about 773.6 points. A result of zero or less means
            // the margins leave no room for content.
            Bottom = XUnit.FromCentimeter(bottom);
        }

        /// <summary>
        /// Obtener anchura del area de contenido REAL de la página (sin tener en cuenta 
        /// la posición x inicial)
        /// </summary>
        public double GetContentWidth(double pageWidth)
        { return GetAvailableContentWidth(pageWidth, Left); }

        /// <summary>
        /// Obtener anchura del area de contenido DISPONIBLE desde un punto x
        /// </summary>
        public double GetAvailableContentWidth(double pageWidth, double posX)
        { return pageWidth - Right - posX; }

        /// <summary>
        /// Obtener altura del area de contenido REAL de la página (sin tener en cuenta 
        /// la posición Y inicial)
        /// </summary>
        public double GetContentHeight(double pageHeight)
        { return GetAvailableContentHeight(pageHeight - Top); }

        /// <summary>
        /// Obtener altura del area de contenido DISPONIBLE desde un punto y
        /// </summary>
        public double GetAvailableContentHeight(double posY)
        { return posY - Bottom; }
    }
}
