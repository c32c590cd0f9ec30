using System.Drawing;
using System.IO;
using GarnoRen;
using Xunit;

namespace GarnoRen.Tests
{
    public class StartTests : GarnoRenTest
    {
        [Fact]
        public void The_first_start_makes_the_database_records_the_build_and_reads_the_settings()
        {
            Assert.True(File.Exists(Path.Combine(App.AppData, "GarnoRen", "GarnoRen.db")));
            Assert.True(DbManage.AllTablesExist());
            // The next start finds this build and does not upgrade again.
            Assert.Equal(Program.ProductBuild, DbStructure.GetOldAppBuild());
            Assert.True(Settings.ReadSettingsFromDb());
            Assert.Equal(64, Settings.BasketSize);
            // The basket wrote its place when it closed.
            Assert.True(UiMetrics.ReadMetricsDict().ContainsKey("BasketForm"));
        }

        [Fact]
        public void A_new_build_adds_missing_columns_and_is_recorded()
        {
            Scalar("ALTER TABLE lynkz DROP COLUMN favourite;");
            Scalar("UPDATE settings SET currentBuild = '2001-01-01 00:00:00';");
            Program.UpdateDb();
            Assert.True(DbManage.OpenMainConnection("test"));
            Assert.True(DbManage.ColumnExists("lynkz", "favourite", false));
            DbManage.CloseMainConnection(false, "test");
            Assert.Equal(Program.ProductBuild, DbStructure.GetOldAppBuild());
        }

        [Fact]
        public void The_basket_opens_where_it_was_left()
        {
            using (BasketForm basket = new BasketForm())
            {
                basket.Show();
                basket.Location = new Point(300, 222);
                basket.Close();
            }
            Program.AppMetrics = UiMetrics.ReadMetricsDict();
            Assert.Equal(300, Program.AppMetrics["BasketForm"].Left);
            using (BasketForm basket = new BasketForm())
            {
                basket.Show();
                Assert.Equal(new Point(300, 222), basket.Location);
                Assert.Equal(new Size(Settings.BasketSize, Settings.BasketSize), basket.ClientSize);
                basket.Close();
            }
        }
    }
}
