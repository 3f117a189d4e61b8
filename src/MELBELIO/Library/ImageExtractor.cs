/*
 * Saves WPF visuals as PNG files at savePath joined with fileName, overwriting any existing file.
 * Both methods return true on success. On an access-denied or any other error they show a message
 * box and return false.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MELBELIO.Library
{
    public static class ImageExtractor
    {
        public static bool SaveAsImage(this Image image, string savePath, string fileName)
        {
            string absolutePath = System.IO.Path.Combine(savePath, fileName);
            try
            {
                using (FileStream fileStream = new FileStream(absolutePath, System.IO.FileMode.Create))
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    // A Source that is not a BitmapSource, such as a DrawingImage, becomes null
                    // here, and the resulting exception lands in the general catch.
                    encoder.Frames.Add(BitmapFrame.Create(image.Source as BitmapSource));
                    encoder.Save(fileStream);
                    fileStream.Close();
                }

                return true;
            }
            catch (UnauthorizedAccessException e)
            {
                System.Windows.MessageBox.Show("파일 저장 경로에 대한 권한이 없습니다.");
                return false;
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("알 수 없는 에러로 인해 파일을 저장하지 못했습니다.\nMessage: " + e.Message);
                return false;
            }
        }

        public static bool SaveVisibleImage(this ScrollViewer scrollViewer, string savePath, string fileName)
        {
            string absolutePath = System.IO.Path.Combine(savePath, fileName);

            // The bitmap uses the viewer's actual size truncated to whole pixels at 96 DPI and
            // draws its Content. This runs outside the try, so exceptions from creating or
            // rendering it, for example at zero size, reach the caller instead of a message box.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)scrollViewer.ActualWidth, (int)scrollViewer.ActualHeight, 96d, 96d, PixelFormats.Default);
            rtb.Render(scrollViewer.Content as System.Windows.UIElement);

            try
            {
                using (FileStream fileStream = new FileStream(absolutePath, System.IO.FileMode.Create))
                {
                    BitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    encoder.Save(fileStream);
                }

                return true;
            }
            catch (UnauthorizedAccessException e)
            {
                System.Windows.MessageBox.Show("파일 저장 경로에 대한 권한이 없습니다.");
                return false;
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("알 수 없는 에러로 인해 파일을 저장하지 못했습니다.\nMessage: " + e.Message);
                return false;
            }
        }
    }
}
