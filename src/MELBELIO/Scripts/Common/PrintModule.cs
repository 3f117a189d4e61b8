using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;
using ZXing;
using ZXing.Common;

namespace MELBELIO.Scripts.Common
{
    /// <summary>
    /// Prints one label on an installed printer. DataList holds the rows CommonFunc.GetLabelData /
    /// GetLabelBoxData build: [0] kind, [2] value, [3] X, [4] Y, [5] BarWidth, [6] BarHeight,
    /// [7] font, [8] font size, [10] BarType, [13] image path, [15] angle, [16] BarTextUse,
    /// [17] FontWeight, [18] colour.
    /// </summary>
    public class PrintModule
    {
        public enum PrintMode { 라벨, 영수증 }

        public PrintMode printMode;
        public List<object[][]> OrderLIst;
        public List<object[]> DataList { get; set; }

        private Margins margins = new Margins(0, 0, 0, 0);
        private string printerName = "";

        /// <summary>
        /// Sets the margins; every row is moved right by left and down by top.
        /// </summary>
        public void setFormMagin(int left, int right, int top, int bottom) => margins = new Margins(left, right, top, bottom);

        /// <summary>
        /// Sets the installed printer (a PrinterSettings.InstalledPrinters name) the label goes to.
        /// </summary>
        public void setPrinterName(string printerName) => this.printerName = printerName;

        /// <summary>
        /// Draws every DataList row onto one page and sends it to the printer. Every caller passes
        /// "N" (no ZPL) with the label layout, so zplYN selects nothing here.
        /// </summary>
        public void print(string zplYN)
        {
            using PrintDocument doc = new PrintDocument();
            doc.PrinterSettings.PrinterName = printerName;
            doc.PrintPage += (s, e) =>
            {
                foreach (object[] row in DataList)
                    DrawRow(e.Graphics, row);
            };
            doc.Print();
        }

        /// <summary>
        /// Draws one row at its X/Y (plus the margins), turned by its angle: a 바코드 or QR코드 row as a
        /// code of BarWidth x BarHeight, a row with an image path as that image, any other as text.
        /// A blank size takes the code's or image's own size, and a blank angle leaves the row unturned.
        /// </summary>
        private void DrawRow(Graphics g, object[] row)
        {
            string kind = row[0]?.ToString(), value = row[2]?.ToString() ?? "", imagePath = row[13]?.ToString();
            int w = Math.Max(DataConverter.ToInt(row[5]), 0), h = Math.Max(DataConverter.ToInt(row[6]), 0);
            string weight = row[17]?.ToString() ?? "", color = row[18]?.ToString();
            bool bold = weight.Equals("Bold", StringComparison.OrdinalIgnoreCase) || DataConverter.ToInt(weight) >= 600;
            float size = (float)DataConverter.ToDouble(row[8]);
            using Font font = new Font(string.IsNullOrEmpty(row[7]?.ToString()) ? "Arial" : row[7].ToString(), size > 0 ? size : 10, bold ? FontStyle.Bold : FontStyle.Regular);
            using Brush brush = new SolidBrush(string.IsNullOrEmpty(color) ? Color.Black : ColorTranslator.FromHtml(color));

            GraphicsState state = g.Save();
            g.TranslateTransform(DataConverter.ToInt(row[3]) + margins.Left, DataConverter.ToInt(row[4]) + margins.Top);
            g.RotateTransform(int.TryParse(row[15]?.ToString(), out int angle) ? angle : 0);
            if (kind == "바코드" || kind == "QR코드")
            {
                if (value != "")
                {
                    bool qr = kind == "QR코드";
                    h = qr && h <= 0 ? w : h;
                    using Bitmap code = MakeCode(qr ? BarcodeFormat.QR_CODE : BarFormat(row[10]?.ToString()), value, w, h);
                    w = w > 0 ? w : code.Width;
                    h = h > 0 ? h : code.Height;
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    g.DrawImage(code, 0, 0, w, h);
                    if (!qr && new[] { "Y", "1", "TRUE", "사용" }.Contains(row[16]?.ToString().ToUpper()))
                        g.DrawString(value, font, brush, new RectangleF(0, h, w, font.Height), new StringFormat { Alignment = StringAlignment.Center });
                }
            }
            else if (!string.IsNullOrEmpty(imagePath))
            {
                using Image image = Image.FromFile(imagePath);
                g.DrawImage(image, 0, 0, w > 0 ? w : image.Width, h > 0 ? h : image.Height);
            }
            else
            {
                g.DrawString(value, font, brush, 0, 0);
            }
            g.Restore(state);
        }

        /// <summary>
        /// A BarType such as "CODE128", "CODE_128" or "EAN13" names a ZXing format; anything else
        /// prints as CODE_128.
        /// </summary>
        private static BarcodeFormat BarFormat(string barType)
        {
            string name = (barType ?? "").Replace("_", "").Replace("-", "").ToUpper();
            return Enum.GetValues<BarcodeFormat>().FirstOrDefault(f => f.ToString().Replace("_", "") == name, BarcodeFormat.CODE_128);
        }

        /// <summary>
        /// Renders a barcode or QR code with ZXing into a bitmap (BGRA pixels copied into it).
        /// </summary>
        private static Bitmap MakeCode(BarcodeFormat format, string value, int width, int height)
        {
            var writer = new BarcodeWriterPixelData
            {
                Format = format,
                Options = new EncodingOptions { Width = width, Height = height, Margin = 0, PureBarcode = true }
            };
            var pixels = writer.Write(value);
            Bitmap bitmap = new Bitmap(pixels.Width, pixels.Height, PixelFormat.Format32bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, pixels.Width, pixels.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            Marshal.Copy(pixels.Pixels, 0, data.Scan0, pixels.Pixels.Length);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
