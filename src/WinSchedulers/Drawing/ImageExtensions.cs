/*
 * Converts a System.Drawing bitmap into a frozen WPF bitmap by encoding it as PNG into a memory
 * stream and decoding that stream. It returns null when any step fails.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Drawing
{
    /// <summary>
    /// Extensions for <see cref="Image"/>
    /// </summary>
    internal static class ImageExtensions
    {
        /// <summary>
        /// Creates the ImageSource.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <returns>The ImageSource.</returns>
        public static BitmapSource CreateBitmapSourceFromBitmap(this Bitmap bitmap)
        {
            Guard.ArgumentNotNull(bitmap, nameof(bitmap));

            using (var stream = new MemoryStream())
            {
                try
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    // The decoder reads from the current position, so the stream is rewound after
                    // writing.
                    stream.Seek(0, SeekOrigin.Begin);

                    // OnLoad copies the pixels before the using block disposes the stream. Single
                    // throws unless the PNG has exactly one frame.
                    var source = new WriteableBitmap(
                        BitmapDecoder.Create(
                            stream,
                            BitmapCreateOptions.PreservePixelFormat,
                            BitmapCacheOption.OnLoad)
                        .Frames.Single());

                    // Freezing makes the bitmap read-only, so it can be used from other threads.
                    source.Freeze();
                    return source;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
