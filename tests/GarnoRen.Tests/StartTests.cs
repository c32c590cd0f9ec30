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
