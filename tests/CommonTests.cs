/*
 * xUnit tests that fix the observable behaviour of Common: station checks, recasing of station
 * text, HTML page fragments, tables built from split records or pages, and files written to disk.
 * Each test class keeps its own Common, so settings changed in one test do not reach the others.
 * Tests that touch the disk derive from InWorkingFolder, which moves the whole process into a
 * fresh temporary folder for one test and then moves back. Because the current directory is shared
 * by the whole process, this only works with test parallelization turned off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

// Mono can crash when tests start on several threads at once, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DXerTools.Tests
{
    public class CheckTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test starts from a default
        /// Common.
        /// </summary>
        private readonly Common common = new Common();

        [Fact]
        public void FrequencyChecks()
        {
            Assert.True(common.ConfirmAMFrequency("1000"));
            // 535 lies between the rejected 520 and 1720 yet is still refused, so the AM check
            // tests more than the band limits.
            Assert.False(common.ConfirmAMFrequency("535"));
            Assert.False(common.ConfirmAMFrequency("520"));
            Assert.False(common.ConfirmAMFrequency("1720"));
            Assert.False(common.ConfirmAMFrequency("ab0"));
            Assert.True(common.ConfirmFMFrequency("101.1"));
            // 101.2 is refused while 101.1 passes, and a bare 101 with no decimal part fails too.
            Assert.False(common.ConfirmFMFrequency("101.2"));
            Assert.False(common.ConfirmFMFrequency("87.9"));
            Assert.False(common.ConfirmFMFrequency("108.1"));
            Assert.False(common.ConfirmFMFrequency("101"));
            // The arrays mimic split station records with the frequency in the third field: the FM
            // one keeps its "MHz" suffix and padding, while the AM one is a plain number.
            Assert.True(common.CheckIfFM(new[] { "", "KAAA", "101.1  MHz" }));
            Assert.False(common.CheckIfFM(new[] { "", "CBK", "540" }));
        }

        [Fact]
        public void CallSignAndCountryChecks()
        {
            // A '?' placeholder in the call passes, but a digit in the same place fails.
            Assert.True(common.ConfirmPhoneticCall("K?BC"));
            Assert.False(common.ConfirmPhoneticCall("K1BC"));
            Assert.True(common.CheckForAnyDigit("W1AW"));
            Assert.False(common.CheckForAnyDigit("CFRB"));
            Assert.True(common.ConfirmCountry("CA"));
            Assert.True(common.ConfirmCountry("US"));
            Assert.False(common.ConfirmCountry("MX"));
        }

        [Fact]
        public void PhoneticRatingTakesTheLowestValue()
        {
            // The minimum sits in each of the three positions so the result cannot depend on
            // argument order.
            Assert.Equal(1, common.GetLowestValue(1, 2, 3));
            Assert.Equal(1, common.GetLowestValue(3, 1, 2));
            Assert.Equal(1, common.GetLowestValue(2, 3, 1));
            DataTable table = common.CreatePhoneticTable();
            // The columns run rating, call, city, state, three ratings and frequency, with the
            // rating set to the lowest of 4, 2 and 3.
            table.Rows.Add(common.GetLowestValue(4, 2, 3), "KAAA", "Springfield", "IL", 4, 2, 3, 101.1);
            // The DataTable converts the int 2 to the column's Int16 type, so the boxed value
            // compares equal only to a short.
            Assert.Equal((short)2, table.Rows[0]["rating"]);
            Assert.Equal(101.1, table.Rows[0]["freq"]);
        }
    }

    public class TextTests
    {
        private readonly Common common = new Common();

        [Fact]
        public void ChangeCaseRecasesStationText()
        {
            Assert.Equal("Rock", common.ChangeCase("ROCK"));
            // "CBC" stays upper case while "RADIO ONE" becomes "Radio One".
            Assert.Equal("CBC Radio One", common.ChangeCase("CBC RADIO ONE"));
            // Doubled hyphens or slashes collapse to one, spaces around a slash are dropped, and a
            // trailing separator is removed.
            Assert.Equal("Rock-Pop", common.ChangeCase("ROCK--POP"));
            Assert.Equal("Rock/Pop", common.ChangeCase("ROCK/POP"));
            Assert.Equal("Rock/Pop", common.ChangeCase("ROCK / POP"));
            Assert.Equal("News/Talk", common.ChangeCase("NEWS // TALK"));
            Assert.Equal("Talk", common.ChangeCase("TALK /"));
            Assert.Equal("Rock", common.ChangeCase("ROCK/"));
            Assert.Equal("News", common.ChangeCase("NEWS-"));
            Assert.Equal("Country Rock/Pop", common.ChangeCase("COUNTRY ROCK/POP"));
            // Runs of spaces and tabs collapse to a single space, and the ends are trimmed.
            Assert.Equal("Spring Field", common.ChangeCase("  SPRING \t FIELD  "));
            Assert.Equal("", common.ChangeCase("   "));
            // The flag stays set on this Common, so it is tested last; afterwards even the doubled
            // space survives unchanged.
            common.UpdateKeepAllCaps(true);
            Assert.Equal("CBC  RADIO ONE", common.ChangeCase("CBC  RADIO ONE"));
        }

        [Fact]
        public void PageParts()
        {
            string top = common.getPageTop("<title>AM</title>");
            Assert.Contains("<title>AM</title>", top);
            // The default table style is the Times New Roman serif family at 12pt.
            Assert.Contains("\"Times New Roman\", Times, serif; font-size: 12pt;'>", top);
            // One font name swaps in a whole family list while the size stays 12pt.
            common.updateTableTopFont("Arial");
            top = common.getPageTop("");
            Assert.Contains("style='font-family: Arial, Helvetica, sans-serif; font-size:", top);
            Assert.EndsWith(" 12pt;'>" + Environment.NewLine, top);
            // The size argument carries the closing ";'>" as well, and it is spliced in as given.
            common.updateTableTopFontSize("14pt;'>");
            Assert.Contains("sans-serif; font-size: 14pt;'>" + Environment.NewLine, common.getPageTop(""));
            common.updateTableTopFontSize("16pt;'>");
            // Font and size are independent, so setting the font after the size keeps 16pt.
            common.updateTableTopFont("Times New Roman");
            Assert.EndsWith("serif; font-size: 16pt;'>" + Environment.NewLine, common.getPageTop(""));
            // getTableTop is exactly getPageTop for the same head text plus a fixed AM header row
            // and a newline.
            Assert.Equal(common.getPageTop("t") + "<tr><th>FQ</th><th>Call</th><th COLSPAN=2 >Location</th><th>Type</th><th>Day</th><th>Night</th><th>Crt Hrs</th><th>Owner</th></tr>" + Environment.NewLine,
                common.getTableTop("t"));
            // Unlike the table top, TopazHeaders ends without a newline.
            Assert.StartsWith("<tr><th>FQ</th><th>Call</th>", common.TopazHeaders());
            Assert.EndsWith("<th>Slogan/Net</th><th>Notes</th></tr>", common.TopazHeaders());
        }
    }

    public class TableTests
    {
        private readonly Common common = new Common();

        /// <summary>
        /// Builds a 29-field record with call, frequency, city, state, country and owner at their
        /// indexes; every other field is empty.
        /// </summary>
        private static string[] FMRecord(string call, string freq, string city, string country, string owner)
        {
            string[] fields = Enumerable.Repeat("", 29).ToArray();
            fields[1] = call; fields[2] = freq; fields[10] = city; fields[11] = "XX"; fields[12] = country; fields[27] = owner;
            return string.Join("|", fields).Split('|');
        }

        [Fact]
        public void FMTableFromFCCRecords()
        {
            // The two KAAA records differ only by a trailing space and yield one row, so the call
            // is trimmed before duplicates are found. The MX record is dropped, and " CA " passes
            // once trimmed.
            DataTable table = common.getFMTable(new List<string[]> {
                FMRecord("KAAA ", "101.1  MHz", "SPRINGFIELD", "US", "PRAIRIE BROADCASTING, INC."),
                FMRecord("KAAA", "101.1  MHz", "SPRINGFIELD", "US", "PRAIRIE BROADCASTING, INC."),
                FMRecord("XHAA", "100.1  MHz", "TIJUANA", "MX", "RADIO AMIGO"),
                FMRecord("CBAA", "99.3   MHz", "REGINA", " CA ", "CANADIAN BROADCASTING CORP'N"),
            });
            Assert.Equal(2, table.Rows.Count);
            // Each row holds frequency as a float, call, city, state and owner. Text is recased,
            // and the apostrophe in "CORP'N" is removed.
            Assert.Equal(new object[] { 101.1f, "KAAA", "Springfield", "XX", "Prairie Broadcasting, Inc." }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { 99.3f, "CBAA", "Regina", "XX", "Canadian Broadcasting Corpn" }, table.Rows[1].ItemArray);
        }

        [Fact]
        public void TopazPageToTable()
        {
            // The second call is wrapped in a font tag that must be stripped to leave "CFRB".
            string page = "<html><table>" + common.TopazHeaders()
                + "<tr><th>540</th><th align=\"left\">CBK</th><th align=\"right\">REGINA</th><th>SK</th><th align=\"right\">50000</th><th align=\"right\">50000</th><th align=\"left\">ND</th><th align=\"left\">NEWS/TALK</th><th align=\"left\">CBC RADIO ONE</th><th align=\"left\">notes</th></tr>"
                + "<tr><th>1010</th><th align=\"left\"><font color=\"red\">CFRB</font></th><th align=\"right\">TORONTO</th><th>ON</th><th align=\"right\">50000</th><th align=\"right\">50000</th><th align=\"left\">DA2</th><th align=\"left\">TALK</th><th align=\"left\">NEWSTALK 1010</th><th align=\"left\"></th></tr></table>";
            // Splitting on "<tr" also yields the leading "<html><table>" piece and the header row,
            // and neither becomes a station row.
            string[] rows = page.Split(new[] { "<tr" }, StringSplitOptions.None);
            common.AddCanadaStations(rows);
            DataTable table = common.returnTopazTable();
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { (short)540, "CBK", "Regina", "SK", "50000", "50000", "ND", "News/Talk", "CBC Radio One", "notes" }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { (short)1010, "CFRB", "Toronto", "ON", "50000", "50000", "DA2", "Talk", "Newstalk 1010", "" }, table.Rows[1].ItemArray);
            // FillTopazTable appends the same two stations, making four rows.
            common.FillTopazTable(rows);
            Assert.Equal(4, common.returnTopazTable().Rows.Count);
            // AddCanadaStations starts the table afresh, so the count returns to two.
            common.AddCanadaStations(rows);
            Assert.Equal(2, common.returnTopazTable().Rows.Count);
        }
    }

    // Runs each test in a fresh working folder, since the library reads and writes there.
    public abstract class InWorkingFolder : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this still holds the directory in
        /// use before the switch.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, a unique folder name for each test.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "dxertools-" + Guid.NewGuid().ToString("N"));
        internal readonly Common common = new Common();

        protected InWorkingFolder()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            // The folder must stop being the current directory before the recursive delete removes
            // it and its contents.
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(folder, true);
        }
    }

    public class FileTests : InWorkingFolder
    {
        [Fact]
        public void OutputFilesAndLog()
        {
            common.ConfirmFolderExists("pages");
            File.WriteAllText(Path.Combine("pages", "kept.html"), "x");
            // A second call on an existing folder leaves its files in place.
            common.ConfirmFolderExists("pages");
            Assert.True(File.Exists(Path.Combine("pages", "kept.html")));

            DateTime now = DateTime.Now;
            // The name is the current folder, the prefix as given, "_", the unpadded day, the full
            // month name, the year, and the extension.
            string name = common.GetOutputFileName("\\FMList", ".html");
            Assert.Equal(folder + "\\FMList_" + now.Day + now.ToString("MMMM") + now.Year + ".html", name);
            common.writeToFile("<p>", name);
            common.writeToFile("</p>", name);
            // Both writes land in one file, so writeToFile appends. Swapping backslashes for '/'
            // lets GetFileName take the last segment on any platform.
            Assert.Equal("<p></p>", File.ReadAllText(Path.Combine(folder, Path.GetFileName(name.Replace('\\', '/')))));

            common.WriteLog("first");
            common.WriteLog("second");
            // Each log message goes to log.txt in the current folder, with a newline after it.
            Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, File.ReadAllText(Path.Combine(folder, "log.txt")));
        }
    }

    public class ReferenceFileTests : InWorkingFolder
    {
        /// <summary>
        /// Writes a small file under references and returns its full path, so the caller can set
        /// its timestamp.
        /// </summary>
        private string Reference(string name)
        {
            string path = Path.Combine(folder, "references", name);
            File.WriteAllText(path, "<x/>");
            return path;
        }

        [Fact]
        public void ReferenceFilesNewestFirst()
        {
            Directory.CreateDirectory("references");
            // The old timestamp on AM_a makes AM_b the newest AM file.
            File.SetLastWriteTime(Reference("AM_a.xml"), new DateTime(2020, 1, 1));
            Reference("AM_b.xml");
            Reference("AM_c.txt");
            Reference("FM_a.xml");

            // Only names with the AM prefix and an .xml extension are kept. The keys are sorted
            // because dictionary order is not fixed.
            Assert.Equal(new[] { "AM_a.xml", "AM_b.xml" }, common.returnXMLList("AM").Keys.OrderBy(k => k));
            Assert.Equal("AM_b.xml", Path.GetFileName(common.returnFCCDataSet("AM").Replace('\\', '/')));
            // A prefix with no matching files gives an empty string.
            Assert.Equal("", common.returnFCCDataSet("LW"));
        }

        [Fact]
        public void FMListAndXMLTable()
        {
            // A second XML file whose name does not match the FM list, so the search must go by
            // name.
            File.WriteAllText("other.xml", "<x/>");
            DataTable amTable = common.CreateFCCAMTable();
            amTable.TableName = "Table1";
            amTable.Rows.Add(540, "CBK", "Regina", "SK", "CA", "A", "50000", "50000", "", "CBC", "");
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(amTable);
            // WriteSchema stores the column types, so the reloaded frequency is still a short.
            dataSet.WriteXml("FMList_1.xml", XmlWriteMode.WriteSchema);

            string found = common.returnFCCDataSetFM();
            Assert.Equal("FMList_1.xml", Path.GetFileName(found));
            DataTable loaded = common.LoadTableFromXML(found);
            Assert.Equal((short)540, loaded.Rows[0]["freq"]);
            Assert.Equal("CBK", loaded.Rows[0]["call"]);
            // A missing file gives null instead of an exception.
            Assert.Null(common.LoadTableFromXML("missing.xml"));
        }
    }
}
