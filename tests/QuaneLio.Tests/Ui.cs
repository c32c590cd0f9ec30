using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneLio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaneLio.Tests
{
    /// <summary>
    /// Drawing and dialog helpers shared by the tests.
    /// </summary>
    internal static class Ui
    {
        internal static Bitmap Draw(Control p_control)
        {
            Bitmap bitmap = new Bitmap(p_control.Width, p_control.Height);
            p_control.DrawToBitmap(bitmap, new Rectangle(0, 0, p_control.Width, p_control.Height));
            return bitmap;
        }

        internal static int CountPixels(Bitmap p_bitmap, Color p_color)
        {
            int count = 0;
            for (int x = 0; x < p_bitmap.Width; x++)
                for (int y = 0; y < p_bitmap.Height; y++)
                    if (p_bitmap.GetPixel(x, y).ToArgb() == p_color.ToArgb()) count++;
            return count;
        }

        internal static Bitmap Filled(Color p_color, int p_width = 16, int p_height = 16)
        {
            Bitmap bitmap = new Bitmap(p_width, p_height);
            using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(p_color);
            return bitmap;
        }

        /// <summary>
        /// Runs p_act on the first open form of type T once it is shown (the modal loop of the
        /// caller ticks the timer), so no test leaves a dialog waiting.
        /// </summary>
        internal static System.Windows.Forms.Timer WhenShown<T>(Action<T> p_act) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                p_act(form);
            };
            timer.Start();
            return timer;
        }

        internal static void Pump(int p_milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(p_milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
