using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace cyvania.Class
{
    /// <summary>
    /// Turns a base64-encoded picture into an image for Image.Source; null or empty text gives no
    /// image.
    /// </summary>
    public class Base64StringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            if (string.IsNullOrEmpty(text))
                return null;

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole stream now, so the image does not depend on it afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(System.Convert.FromBase64String(text));
            image.EndInit();
            image.Freeze();
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
