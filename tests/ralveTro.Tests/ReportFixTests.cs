using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using Xunit;

namespace ralveTro.Tests
{
    // Report pages of issue 7 as the manager uses them. The report figures come from stubs/Server/data.json
    // (another helper is rewriting those tables: the constants below say which rows they are worked out from).
    public class ReportFixTests
    {
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        static Phone Manager(string report)
        {
            // Returned undisposed; each caller owns the phone and disposes it with using.
            var phone = new Phone();
            phone.LogInAndOpen("admin", "admin123", report);
            return phone;
        }

        // The strings the PDF draws, "|" after each, its glyphs read back through the fonts' ToUnicode maps.
        static string PdfText(string file)
        {
            var text = new StringBuilder();
            // Import mode only reads the file; the pages are not changed.
            foreach (var page in PdfReader.Open(file, PdfDocumentOpenMode.Import).Pages)
            {
                var fonts = page.Resources.Elements.GetDictionary("/Font");
                var glyphs = new Dictionary<int, char>();
                // Each ToUnicode line "<glyph><glyph><char>" maps a glyph id to one character, and
                // only the first character of a range is taken. All fonts of a page share one map,
                // and TryAdd keeps the first font's character for an id that is already mapped.
                foreach (var font in fonts.Elements.Keys)
                    foreach (Match m in Regex.Matches(Encoding.ASCII.GetString(
                        fonts.Elements.GetDictionary(font).Elements.GetDictionary("/ToUnicode").Stream.UnfilteredValue), "<(\\w+)><\\w+><(\\w+)>"))
                        glyphs.TryAdd(Convert.ToInt32(m.Groups[1].Value, 16), (char)Convert.ToInt32(m.Groups[2].Value, 16));
                foreach (var op in ContentReader.ReadContent(page).OfType<COperator>().Where(o => o.OpCode.OpCodeName == OpCodeName.Tj))
                {
                    var s = ((CString)op.Operands[0]).Value;
                    // The shown strings hold two-byte glyph ids, high byte first: bytes 0x00 0x2A
                    // give id 0x2A. A last odd byte is skipped, and an id missing from the maps
                    // throws.
                    for (int i = 0; i + 1 < s.Length; i += 2) text.Append(glyphs[s[i] << 8 | s[i + 1]]);
                    text.Append('|');
                }
            }
            return text.ToString();
        }

        [Fact]
        public void Ageing_Details_Export_writes_the_reports_rows_and_totals_to_a_PDF_and_opens_it()
        {
            using var phone = Manager("Ageing Details");
            phone.Run("tap Show");

            var screen = phone.Run("tap Export");

            // Substring(9) removes "(opened: ", TrimEnd removes the closing ")", and what is left
            // is the file URI.
            var opened = screen.Split('\n').Single(l => l.StartsWith("(opened: file://")).TrimEnd(')').Substring(9);
            var file = new Uri(opened).LocalPath;
            Assert.EndsWith("Ageingdocuments.pdf", file);
            var pdf = PdfText(file);
            // receivables, slab rows (AgeingType 1): the first customer names the document, one row per invoice, Gulf Star's
            // SI-2026-0066 (LPO-5002) 25,000 in 31-60 with its customer's balance 67,500; Balance = Σ receivables = 124,900.
            Assert.Contains($"Ageing Details As On {Today} -Al Noor Building Materials|", pdf);
            Assert.Contains("|LPO-5002|0.00|25,000.00|0.00|0.00|0.00|0.00|0.00|0.00|25,000.00|67,500.00|", pdf);
            Assert.All(new[] { "LPO-5001", "LPO-5003", "LPO-5004" }, lpo => Assert.Contains("|" + lpo + "|", pdf));
            // the grid's Total row: the receivables by slab (31,400 up to 30 days, 33,500, 50,000, 10,000) and in all
            Assert.Contains("|Total|31,400.00|33,500.00|50,000.00|10,000.00|0.00|0.00|0.00|0.00|124,900.00|", pdf);
            Assert.Contains("|Balance|124,900.00|", pdf);
        }

        [Fact]
        public void Sales_Order_Status_summary_headings_show_the_dates_of_the_report()
        {
            using var phone = Manager("Sales Order Status");
            phone.Run("tap Show");

            var screen = phone.Run("tap Summary");

            // the filter's default dates: 1 January of this year to today
            Assert.Contains($"Label lblCustStatus: Customer Status ({DateTime.Today.Year}-01-01 to {Today}) As on ", screen);
        }

        [Fact]
        public void Expense_Summary_shows_each_column_once_after_several_Shows()
        {
            using var phone = Manager("Expense Summary Report");
            var first = phone.Run("tap Show");
            // The filter icon goes back to the report filter while keeping the same page.
            phone.Run("tap filternew.png");
            phone.Run("tap Show");
            phone.Run("tap filternew.png");

            var third = phone.Run("tap Show");

            // Equal screens show that a second or third Show does not add the columns again.
            Assert.Equal(first, third);
            // the columns are the keys of the expensesummary rows that do not start with "_"
            Assert.Contains("SfDataGrid dataGridExpenseSummary: Expense | Amount | VAT | Total\n", third);
        }

        [Fact]
        public void PDC_Received_Show_after_a_maturity_search_searches_the_dates_the_filter_shows()
        {
            using var phone = Manager("PDC Received");
            phone.Run("tap Show");
            phone.Run("tap startDatestk");
            phone.Run("answer " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            phone.Run("tap endDatestk");
            phone.Run("answer " + DateTime.Today.AddDays(30).ToString("yyyy-MM-dd"));
            // chequesreceived: cheque dates today+20 (2,500) and today-1 (15,000) lie in the maturity range
            Assert.Contains("| Total | 17,500.00 |", phone.Run("tap Show"));
            phone.Run("tap filternew.png");

            // After the filter reopens, Show searches the filter's received dates again, not the
            // maturity range searched last.
            var screen = phone.Run("tap Show");

            // received today, today-3 and today-1 (2,500 + 15,000 + 10,000), those of them within 1 January to today
            bool ThisYear(int days) => DateTime.Today.AddDays(days).Year == DateTime.Today.Year;
            // Near 1 January, today-3 or today-1 falls in the previous year and drops out of the
            // filter's default range, e.g. on 2 January only 2,500 + 10,000.
            double total = 2500 + (ThisYear(-3) ? 15000 : 0) + (ThisYear(-1) ? 10000 : 0);
            Assert.Contains("| Total | " + total.ToString("N2", System.Globalization.CultureInfo.InvariantCulture) + " |", screen);
        }
    }
}
