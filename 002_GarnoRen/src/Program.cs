/*
 * Starts the application: it picks a data folder, which is the startup folder when a
 * datafolder.txt marker is there and otherwise a GarnoRen folder under APPDATA, then builds the
 * database path from it. Outside a dev system it makes sure that folder exists and copies a
 * database shipped next to the executable into it, stopping if that fails. It then creates the
 * shared HttpClient, applies the WinForms settings and reads UI metrics, creates the database and
 * tables as needed, ensures settings record 0, and updates the structure when the executable's
 * write time differs from the stored build. Last, it runs BasketForm as the main window.
 */
using System;
using System.Net.Http;
using System.Windows.Forms;
using static System.Data.DataRowExtensions;
using System.Data.SQLite;
using System.IO;
using System.Data;
using QuaneLio;
using static GarnoRen.DbManage;
using System.Drawing;
using System.Text.Json;

namespace GarnoRen {
    static class Program {
        #region Variables
        public const string ProductName = "GarnoRen";
        public static string ProductBuild;
        public static FileInfo ExeInfo;
        public static string ProductVersion;
        public static string StartupFolder = "";
        public static string DataFolder = "";
        public static string DatabaseFile = "";
        public static readonly Random RandomInstance = new Random();
        internal static bool Initializing = true;
        public static BasketForm StartFormInstance;
        #endregion
        
        public static MetricsDict AppMetrics { get; set; }

        #region Startup
        public static nint? SearchFormPtr = null;
        public static HttpClient NetClient;
        public static bool IsDevSystem;
        public static float ScreenScale;
        [STAThread]
        static void Main() {
            
            ProductVersion = "1.2.9";
            StartupFolder = Application.StartupPath;
            // Only the existence of this marker file matters; its contents are not read.
            if (File.Exists(StartupFolder + @"\datafolder.txt")) {
                IsDevSystem = true;
                DataFolder = StartupFolder;
            } else {
                IsDevSystem = false;
                DataFolder = Environment.GetEnvironmentVariable("APPDATA") + @"\" + ProductName;
            }
            DatabaseFile = DataFolder + @"\" + ProductName + ".db";
            // Returns before any database or window work when the data folder cannot be prepared.
            if(!IsDevSystem && !MoveSettingsFiles()) {
                InfoBox.Display("Settings files could not be written,\nare you an administrator of this device?", "Error writing settings files (prg39)");
                return;
            }
            NetClient = new HttpClient();
            // The 10-second limit applies to every request made through this shared client.
            NetClient.Timeout = TimeSpan.FromSeconds(10);
            PrepareRun();
            // The file must exist before the tables are created, and the tables before the
            // settings record is made and the structure update runs.
            if (!File.Exists(DatabaseFile)) DbManage.CreateDatabase();
            DbManage.CreateAllTables();
            DbManage.MakeSettingsRecordIfNotExists(0);
            UpdateDb();

            StartFormInstance = new BasketForm();
            Application.Run(StartFormInstance);
        }//end startup
        public static void UpdateDb() {
            var oldAppBuild = DbStructure.GetOldAppBuild();
            ExeInfo = new System.IO.FileInfo(System.Windows.Forms.Application.ExecutablePath);
            // The build stamp is the executable's last write time to the second, so rebuilding or
            // recopying the executable changes it; the stored value is compared as a plain string.
            ProductBuild = ExeInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
            if (ProductBuild != oldAppBuild) {
                Note.Display("Updating database", 1500, new Point(100, 100));
                DbStructure.UpdateDbStructure(ProductBuild);
            }
        }
        public static void PrepareRun() {

            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetHighDpiMode(HighDpiMode.SystemAware); //crucial for metrics to read DPI properly

            // This empty dictionary is replaced at once by the one ReadMetricsDict returns.
            AppMetrics = new MetricsDict();
            AppMetrics = UiMetrics.ReadMetricsDict();
            // Metrics are read while the mode is SystemAware, and only afterwards is it switched
            // to PerMonitorV2.
            Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);
        }
        /// <summary>
        /// Returns true when the data folder exists or can be created and either a database is
        /// already there, there is none in the startup folder, or CopyFile returns 0; a nonzero
        /// CopyFile result or any exception gives false.
        /// </summary>
        private static bool MoveSettingsFiles() {
			bool sweet = false;
            try {
                if(!General.FolderExists(DataFolder, true, true)) {
                    InfoBox.Display("Cannot create settings folder: " + DataFolder, "prg62");
                    return false;
                }else sweet = true;
				// The database is copied only when the data folder lacks one and the startup
				// folder has one, so an existing database in the data folder is never replaced.
				if(!File.Exists(DataFolder + @"\GarnoRen.db") && 
                    File.Exists(StartupFolder + @"\GarnoRen.db") && 
                    General.CopyFile("GarnoRen.db", StartupFolder, DataFolder, false, true, false) != 0) sweet = false;
            } catch(IOException ex) {
                InfoBox.Display(ex.Message, "prg74");
                sweet = false;
            }catch(Exception ex) {
                InfoBox.Display("Cannot copy files " + ex.Message, "prg79");
                sweet = false;
            }
            return sweet;
        }//end movesettingsfiles
        #endregion

    }//end of class

}//end of namespace
