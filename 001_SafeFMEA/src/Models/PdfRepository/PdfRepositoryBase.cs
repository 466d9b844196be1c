using MigraDocCore.DocumentObjectModel.Tables;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Advanced;
using PdfSharpCore.Pdf.Annotations;
using System;

namespace SafeFMEA.Models.PdfRepository
{
    /// <summary>
    /// Clase base para generación de archivos PDF utilizando el componente PDFSharp
    /// </summary>
    public abstract class PdfRepositoryBase
    {
        /// <summary>
        /// These four fields are null until a document is opened. The page, contents and graphics
        /// refer to whichever page was added most recently.
        /// </summary>
        protected PdfDocument? _document;
        protected PdfPage? _currentPage;
        protected PdfContents? _currentContents;
        protected XGraphics? _currentGraphics;

        /// <summary>
        /// Fichero en el que se guarda el documento al cerrarlo
        /// </summary>
        private string? _filename;

        /// <summary>
        /// Tipo de página que compondrá el documento
        /// </summary>
        public PageSize PaperType { get; set; }

        /// <summary>
        /// Indica si el PDF está abierto
        /// </summary>
        public bool IsOpen { get => _document != null; }

        /// <summary>
        /// Fuente a utilizar
        /// </summary>
        public string FontFamily = "Arial";

        /// <summary>
        /// Tamaño de los caracteres
        /// </summary>
        public double FontSize = 11;

        /// <summary>
        /// Márgenes para el contenido. Este margen se utilizará para establecer el área de contenido,
        /// de manera que si se escribe más alla de los márgenes derecho o izquierdo o por encima de margen superior
        /// o por debajo de margen inferior de la página, el texto no se mostrará, pudiendo ser este respecto del área
        /// total de la página o del contenido visualizable
        /// </summary>
        protected PdfMargin _contentsMargin = new(1, 0.5, 0.75, 0.15);

        /// <summary>
        /// Márgenes para las cabeceras (observar que la cabecera aparece a continuación del margen superior de contenidos)
        /// </summary>
        protected PdfMargin _headersMargin = new(0.5, 0.5, 0.5, 0);

        /// <summary>
        /// Altura de la cabecera
        /// </summary>
        protected double _headerHeight = 1.5;

        /// <summary>
        /// Márgenes para los pies de página (observar que el pie de página aparece a continuación del margen de cabecera)
        /// </summary>
        protected PdfMargin _footersMargin = new(0.5, 0, 0.5, 0.25);

        /// <summary>
        /// Altura del pie de página
        /// </summary>
        protected double _footerHeight = 0.3;

        /// <summary>
        /// Espacio entre líneas
        /// </summary>
        protected double _linespace = 0.5;

        /// <summary>
        /// Fuente normal con el tamaño auxiliar
        /// </summary>
        protected XFont _regularFont => new(FontFamily, 20, XFontStyle.Regular);

        /// <summary>
        /// Fuente en negrita con el tamaño establecido
        /// </summary>
        protected XFont _boldFont => new(FontFamily, FontSize, XFontStyle.Bold);

        /// <summary>
        /// Límite inferior del área de contenido
        /// </summary>
        protected double _pageContentsBottomLimit => XUnit.FromCentimeter(_footerHeight).Point + _contentsMargin.Bottom; 


        /// <summary>
        /// Construimos una instancia
        /// </summary>
        protected PdfRepositoryBase()
        {
        }

        /// <summary>
        /// Abre un documento
        /// </summary>
        /// <param name="filename">Nombre del fichero a crear</param>
        public void OpenDocument(string filename, PageSize paperType = PageSize.Letter)
        {
            // Verifica los datos
            if (string.IsNullOrWhiteSpace(filename))
            { throw new ArgumentException("Nombre del fichero requerido"); }
            // Only one document can be open per instance. Call CloseDocument before opening
            // another.
            if (IsOpen)
            { throw new InvalidOperationException("Intento de abrir múltiples documentos simultáneamente"); }

            // Guardamos datos
            PaperType = paperType;

            // Creamos el documento
            _document = new PdfDocument();
            // Se guarda en el fichero al cerrarlo
            _filename = filename;
        }

        /// <summary>
        /// Cierra el documento actual
        /// </summary>
        public void CloseDocument()
        {
            // Closing when nothing is open throws instead of doing nothing.
            if (!IsOpen)
            { throw new InvalidOperationException("No se puede cerrar un documento que no se ha abierto"); }

            // Cerramos el documento
            _currentGraphics?.Dispose();
            _currentGraphics = null;
            _document.Save(_filename);
            _document.Close();
            // Close runs before Dispose, so the document is finished before its resources are
            // released.
            _document.Dispose();
            // Clearing the field makes IsOpen false again, which lets OpenDocument be called
            // afterwards.
            _document = null;
        }

        /// <summary>
        /// Crea una página nueva en el documento abierto
        /// </summary>
        public void CreateNewPage()
        {
            // La creamos
            _currentPage = _document.AddPage();

            // Establecemos valores por defecto
            _currentPage.Size = PaperType;
            // Every page is portrait. PaperType sets only the size.
            _currentPage.Orientation = PdfSharpCore.PageOrientation.Portrait;

            // Preparamos los elementos para dibujo
            _currentGraphics?.Dispose();
            _currentGraphics = XGraphics.FromPdfPage(_currentPage);

            // Establecemos los pies de página
            SetFooters();
        }

        /// <summary>
        /// Establece los pies de página
        /// </summary>
        private void SetFooters()
        {
            // Creamos el área donde irá el pie
            XRect rect = new(new XPoint(), _currentGraphics.PageSize);
            // The negative inflate shrinks the page rectangle by 10 points on each side and 15
            // points at the top and bottom. On a 612 x 792 page this gives x 10..602 and y
            // 15..777.
            rect.Inflate(-10, -15);
            // Y grows downward, so this moves the box 5 points down. In the example it becomes y
            // 20..782, which puts the footer baseline area 10 points above the page edge.
            rect.Offset(0, 5);

            // Vamos a meter el el eslogan en un tipo de letra
            XFont font = new("Verdana", 8, XFontStyle.Italic);

            // Alineamos el texto a la izquierda + bottom
            XStringFormat format = new()
            {
                Alignment = XStringAlignment.Near,
                LineAlignment = XLineAlignment.Far
            };
            // The slogan goes in the bottom-left corner. The same rectangle and format are reused
            // for the page number, with only the horizontal alignment changed.
            _currentGraphics.DrawString("DraleMex", font, XBrushes.DarkOrchid, rect, format);

            // Vamos a meter el número de página en un tipo de letra
            font = new XFont("Verdana", 8);

            // Alineamos el texto al centro + bottom
            format.Alignment = XStringAlignment.Center;
            // The footer is drawn right after AddPage, so PageCount equals this page's 1-based
            // number. Drawing it later, after more pages are added, would print the wrong number.
            _currentGraphics.DrawString(_document.PageCount.ToString(), font, XBrushes.DarkOrchid, rect, format);
        }

        /// <summary>
        /// Añade un marcador al PDF
        /// </summary>
        /// <param name="title">Título del marcador</param>
        /// <param name="openEntries">Estado de apertura del marcador</param>
        /// <param name="parentBookmark">Marcador por encima de este</param>
        public PdfOutline AddBookmark(string title, bool openEntries, PdfOutline? parentBookmark = null)
        {
            // A child bookmark uses the caller's openEntries and points at the current page. Add
            // the bookmark after CreateNewPage so it targets the intended page.
            if (parentBookmark != null)
            { return parentBookmark.Outlines.Add(title, _currentPage, openEntries); }

            // A top-level bookmark is always created open and bold, whatever openEntries says.
            return _document.Outlines.Add(title, _currentPage, true, PdfOutlineStyle.Bold);
        }
    }
}
