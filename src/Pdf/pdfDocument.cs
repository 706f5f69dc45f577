using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Pelvafen.Pdf
{
	/// <summary>
	/// A PDF document built page by page and written with createPDF.
	/// </summary>
	public class pdfDocument
	{
		private ArrayList pages = new ArrayList();
		private Hashtable images = new Hashtable();
		private ArrayList imageOrder = new ArrayList();

		public pdfDocument()
		{
		}

		/// <summary>
		/// Adds a page of the given size in points.
		/// </summary>
		public pdfPage addPage(int width, int height)
		{
			pdfPage pg = new pdfPage(width, height);
			pages.Add(pg);
			return pg;
		}

		/// <summary>
		/// Reads the image file at once, so the file may be deleted right after, and keeps it
		/// under the given name.
		/// </summary>
		public void addImageReference(string file, string name)
		{
			pdfImageReference r = new pdfImageReference();
			using (Image img = Image.FromFile(file))
			{
				r.Width = img.Width;
				r.Height = img.Height;
				MemoryStream ms = new MemoryStream();
				img.Save(ms, ImageFormat.Jpeg);
				r.Jpeg = ms.ToArray();
			}
			r.PdfName = "Im" + (imageOrder.Count + 1);
			images[name] = r;
			imageOrder.Add(r);
		}

		public pdfImageReference getImageReference(string name)
		{
			return (pdfImageReference)images[name];
		}

		/// <summary>
		/// Writes the document: object 1 is the catalog, 2 the page tree, 3 the font, then every
		/// image, then each page followed by its content stream.
		/// </summary>
		public void createPDF(string fileName)
		{
			int firstPage = 4 + imageOrder.Count;
			ArrayList objects = new ArrayList();
			objects.Add(Latin1("<< /Type /Catalog /Pages 2 0 R >>"));
			StringBuilder kids = new StringBuilder();
			for (int i = 0; i < pages.Count; i++)
				kids.Append(firstPage + i * 2).Append(" 0 R ");
			objects.Add(Latin1("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>"));
			objects.Add(Latin1("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
			foreach (pdfImageReference r in imageOrder)
				objects.Add(Stream("/Type /XObject /Subtype /Image /Width " + r.Width + " /Height " + r.Height
					+ " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode", r.Jpeg));
			for (int i = 0; i < pages.Count; i++)
			{
				pdfPage pg = (pdfPage)pages[i];
				StringBuilder xobjects = new StringBuilder();
				foreach (pdfImageReference r in pg.Images)
					xobjects.Append("/").Append(r.PdfName).Append(" ").Append(4 + imageOrder.IndexOf(r)).Append(" 0 R ");
				objects.Add(Latin1("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + pg.Width + " " + pg.Height + "]"
					+ " /Resources << /Font << /F1 3 0 R >> /XObject << " + xobjects + ">> >> /Contents " + (firstPage + i * 2 + 1) + " 0 R >>"));
				objects.Add(Stream("", Latin1(pg.Content.ToString())));
			}

			using (FileStream fs = File.Create(fileName))
			{
				Write(fs, "%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
				long[] offsets = new long[objects.Count];
				for (int i = 0; i < objects.Count; i++)
				{
					offsets[i] = fs.Position;
					Write(fs, (i + 1) + " 0 obj\n");
					byte[] body = (byte[])objects[i];
					fs.Write(body, 0, body.Length);
					Write(fs, "\nendobj\n");
				}
				long xref = fs.Position;
				StringBuilder s = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
				foreach (long o in offsets)
					s.Append(o.ToString("0000000000")).Append(" 00000 n \n");
				s.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
				Write(fs, s.ToString());
			}
		}

		private static byte[] Latin1(string s)
		{
			return Encoding.GetEncoding(28591).GetBytes(s);
		}

		private static byte[] Stream(string dict, byte[] data)
		{
			MemoryStream ms = new MemoryStream();
			Write(ms, "<< " + dict + " /Length " + data.Length + " >>\nstream\n");
			ms.Write(data, 0, data.Length);
			Write(ms, "\nendstream");
			return ms.ToArray();
		}

		private static void Write(Stream s, string text)
		{
			byte[] b = Latin1(text);
			s.Write(b, 0, b.Length);
		}
	}

	/// <summary>
	/// An image held by a pdfDocument, kept as JPEG, and the name its pages draw it by.
	/// </summary>
	public class pdfImageReference
	{
		internal int Width;
		internal int Height;
		internal byte[] Jpeg;
		internal string PdfName;
	}
}
