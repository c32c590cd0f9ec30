using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Http;

namespace GarnoRen
{
    /// <summary>
    /// Bitmap conversions for the database and the HTML export, and the favicon download.
    /// </summary>
    internal static class BitmapTools
    {
        /// <summary>
        /// The bitmap scaled to p_size x p_size, as DbManage.MakeBlobFromBitmap bytes.
        /// </summary>
        internal static byte[] MakeBlobFromBitmap(Bitmap p_bitmap, ImageFormat p_format, int p_size)
        {
            using (Bitmap scaled = Scale(p_bitmap, p_size))
            {
                return DbManage.MakeBlobFromBitmap(scaled, p_format);
            }
        }

        internal static string MakeBase64StringFromBitmap(Bitmap p_bitmap, ImageFormat p_format)
        {
            return Convert.ToBase64String(DbManage.MakeBlobFromBitmap(p_bitmap, p_format));
        }

        /// <summary>
        /// Asks the three favicon services in turn for the icon of the address's host and returns
        /// the first answer that is an image, scaled to p_size; null when none gives one.
        /// </summary>
        internal static Bitmap Get3Favicons(string p_address, bool p_silent, int p_size)
        {
            string address = p_address.Contains("://") ? p_address : "http://" + p_address;
            if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri)) { return null; }

            foreach (HttpClient client in new[] { ManageLinks.FaviconServiceClient1, ManageLinks.FaviconServiceClient2, ManageLinks.FaviconServiceClient3 })
            {
                try
                {
                    using (HttpResponseMessage response = client.GetAsync(new Uri(client.BaseAddress + uri.Host)).Result)
                    {
                        if (!response.IsSuccessStatusCode) { continue; }
                        using (Stream stream = new MemoryStream(response.Content.ReadAsByteArrayAsync().Result))
                        using (Bitmap icon = new Bitmap(stream))
                        {
                            return Scale(icon, p_size);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!p_silent) { Console.WriteLine("Favicon from " + client.BaseAddress + ": " + ex.Message); }
                }
            }
            return null;
        }

        private static Bitmap Scale(Bitmap p_bitmap, int p_size)
        {
            Bitmap scaled = new Bitmap(p_size, p_size);
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(p_bitmap, 0, 0, p_size, p_size);
            }
            return scaled;
        }
    }
}
