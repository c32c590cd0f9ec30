using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using GarnoRen;
using QuaneLio;
using Xunit;
using Timer = System.Windows.Forms.Timer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarnoRen.Tests
{
    /// <summary>
    /// Starts GarnoRen once, as Program.Main does, on a temporary data folder, and the favicon
    /// service stand-in on a free localhost port.
    /// </summary>
    internal static class App
    {
        internal static string AppData;
        internal static int FaviconPort;
        private static bool started;

        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static HttpClient Client(int p_port) => new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + p_port + "/"), Timeout = TimeSpan.FromSeconds(6) };

        internal static void Start()
        {
            if (started) return;
            started = true;
            AppData = Path.Combine(Path.GetTempPath(), "garnoren-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("APPDATA", AppData);
            StartFaviconService();

            // The basket closes itself as soon as it is shown, so Main returns.
            Timer close = new Timer { Interval = 200 };
            close.Tick += (s, e) =>
            {
                if (Program.StartFormInstance == null || !Program.StartFormInstance.Visible) return;
                close.Stop();
                Program.StartFormInstance.Close();
            };
            close.Start();
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            // Stored, as every new basket reads the settings again.
            Settings.EditAddedLink = false;
            Settings.SoundEffects = false;
            Settings.UpdateSettings();
        }

        /// <summary>
        /// Fresh clients, as a client's address can't change once it has sent a request and each
        /// basket that loads sets the addresses again.
        /// </summary>
        internal static void UseFaviconStandIn()
        {
            ManageLinks.FaviconServiceClient1 = Client(FaviconPort);
            ManageLinks.FaviconServiceClient2 = Client(FaviconPort);
            ManageLinks.FaviconServiceClient3 = Client(FaviconPort);
        }

        private static void StartFaviconService()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "favicon_service.py"))) dir = Path.GetDirectoryName(dir);
            FaviconPort = FreePort();
            Process service = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "favicon_service.py") + "\" " + FaviconPort) { UseShellExecute = false });
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { service.Kill(); } catch { } };
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", FaviconPort).Close(); return; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
        }
    }

    /// <summary>
    /// Base of the GarnoRen tests: the program is started, and a dialog that nobody answers is
    /// closed after three seconds and recorded, so no test waits on it.
    /// </summary>
    public abstract class GarnoRenTest : IDisposable
    {
        private readonly Timer watchdog = new Timer { Interval = 3000 };
        internal static readonly System.Collections.Generic.List<string> UnansweredDialogs = new System.Collections.Generic.List<string>();

        protected GarnoRenTest()
        {
            App.Start();
            App.UseFaviconStandIn();
            watchdog.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    UnansweredDialogs.Add(form.Name + ": " + (form is MessageForm ? form.Controls["txbMessage"].Text : form.Text));
                    form.Close();
                }
            };
            watchdog.Start();
            UnansweredDialogs.Clear();
        }

        public void Dispose()
        {
            watchdog.Dispose();
            Assert.Empty(UnansweredDialogs);
        }

        /// <summary>
        /// Clicks a button of the next MessageForm that is shown.
        /// </summary>
        internal static void AnswerNextDialog(string p_button)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                MessageForm form = Application.OpenForms.OfType<MessageForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Dispose();
                ((Button)form.Controls[p_button]).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// The menu item with this text, at any depth.
        /// </summary>
        internal static ToolStripMenuItem Item(ToolStripItemCollection p_items, string p_text)
        {
            foreach (ToolStripMenuItem item in p_items.OfType<ToolStripMenuItem>())
            {
                if (item.Text == p_text) return item;
                ToolStripMenuItem found = Item(item.DropDownItems, p_text);
                if (found != null) return found;
            }
            return null;
        }

        internal static object Scalar(string p_sql)
        {
            using (var connection = new System.Data.SQLite.SQLiteConnection(DbManage.dbConnString))
            using (var cmd = new System.Data.SQLite.SQLiteCommand(p_sql, connection))
            {
                connection.Open();
                return cmd.ExecuteScalar();
            }
        }
    }
}
