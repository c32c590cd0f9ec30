/*
 * Checks what a start leaves behind: the database file under App.AppData, all tables, the recorded
 * build, readable settings with a basket size of 64, and the basket's saved place. The other tests
 * change the schema or the recorded build by hand, then check how Program.UpdateDb and
 * DbManage.CreateAllTables react. Each restores what it changed in finally blocks so later tests
 * see a whole schema.
 */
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
            // Drops a column and records an old build, so UpdateDb treats the database as older
            // than this build and upgrades it.
            Scalar("ALTER TABLE lynkz DROP COLUMN favourite;");
            Scalar("UPDATE settings SET currentBuild = '2001-01-01 00:00:00';");
            Program.UpdateDb();
            // The column is checked once with the main connection open and once after it is
            // closed.
            Assert.True(DbManage.OpenMainConnection("test"));
            Assert.True(DbManage.ColumnExists("lynkz", "favourite", false));
            DbManage.CloseMainConnection(false, "test");
            Assert.True(DbManage.ColumnExists("lynkz", "favourite", true));
            Assert.Equal(Program.ProductBuild, DbStructure.GetOldAppBuild());
        }

        [Fact]
        public void A_table_that_cannot_be_made_or_upgraded_is_shown_and_not_taken_as_done()
        {
            // SQLite tables and indexes share one namespace. An index named lynkzXtags therefore
            // makes creating that table fail, and exactly one failure is expected, with its dialog
            // answered.
            Scalar("ALTER TABLE lynkzXtags RENAME TO keptLynkzXtags;");
            Scalar("CREATE INDEX lynkzXtags ON keptLynkzXtags (lynkId);");
            try
            {
                AnswerNextDialog("btn1");
                Assert.Single(DbManage.CreateAllTables());
            }
            finally
            {
                Scalar("DROP INDEX lynkzXtags;");
                Scalar("ALTER TABLE keptLynkzXtags RENAME TO lynkzXtags;");
            }

            // SQLite can't add the UNIQUE column name to a table.
            Scalar("ALTER TABLE itemMetrics RENAME TO keptItemMetrics;");
            Scalar("CREATE TABLE itemMetrics ([left] INT NOT NULL DEFAULT 20);");
            Scalar("UPDATE settings SET currentBuild = '2001-01-01 00:00:00';");
            try
            {
                AnswerNextDialog("btn1");
                // The upgrade fails, so the old build must stay recorded and the next start tries
                // again.
                Program.UpdateDb();
                Assert.Equal("2001-01-01 00:00:00", DbStructure.GetOldAppBuild());
            }
            finally
            {
                Scalar("DROP TABLE itemMetrics;");
                Scalar("ALTER TABLE keptItemMetrics RENAME TO itemMetrics;");
                // Run again after the real table is back, so the current build is recorded for
                // later tests.
                Program.UpdateDb();
            }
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
            // Reloads the saved metrics so the next basket reads the place the first one wrote
            // when it closed.
            Program.AppMetrics = UiMetrics.ReadMetricsDict();
            Assert.Equal(300, Program.AppMetrics["BasketForm"].Left);
            using (BasketForm basket = new BasketForm())
            {
                basket.Show();
                Assert.Equal(new Point(300, 222), basket.Location);
                // The client area is a square whose side is Settings.BasketSize.
                Assert.Equal(new Size(Settings.BasketSize, Settings.BasketSize), basket.ClientSize);
                basket.Close();
            }
        }
    }
}
