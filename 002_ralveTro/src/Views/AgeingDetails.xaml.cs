/*
 * Renders a customer ageing report page. The slab and month toggles pick the view: a detail view
 * loads invoice rows from the local SQLite database into dataGrid, and a monthly view fetches JSON
 * over HTTP and builds dataGridMonth's columns at run time from the returned keys. All filter
 * values come from static GeneralUrls settings. The view model's DisplayInvalidLoginPrompt event
 * runs setAgeingType, which re-checks the slab toggle so the detail view reloads. Only a detail
 * load enables Export; the export handler reads the cached dataList (its last element is an
 * appended total row) and dueDataList, lays out a multi-page Syncfusion PDF with summaries read
 * from SQLite, and passes it to a platform ISavePdf service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ralveTro.ViewModal;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.ViewModal.ReportFilterViewModals;
using ralveTro.Utils;
using Newtonsoft.Json;
using SQLite;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Grid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Reflection;
using System.Globalization;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgeingDetails : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// Detail rows from AgeingDetailsTable as loaded by getAgeing("1"), with one extra
        /// synthetic total row appended at the end. Button_Clicked relies on that layout: index 0
        /// supplies customer-level values and the last index is treated as the total.
        /// </summary>
        List<AgeingDetailsTable> dataList;
        /// <summary>
        /// Rebuilt from SQLite on every export, then extended with six computed summary rows before
        /// being drawn on the summary page.
        /// </summary>
        List<SlabAgeingTable> slabDataList;
        /// <summary>
        /// Same pattern as slabDataList, but read from MonthlyAgeingTable and drawn beside the slab
        /// grid.
        /// </summary>
        List<MonthlyAgeingTable> monthDataList;
        /// <summary>
        /// Filled only when GeneralUrls.LogCType is "6", for the product category page of the
        /// export.
        /// </summary>
        List<ProductAgeingTable> productDataList;
        /// <summary>
        /// Due and overdue figures read during a detail load. The export uses only the first row,
        /// so an empty table makes the export throw into its silent catch.
        /// </summary>
        List<DueDataAgeingTable> dueDataList;
        AgeingViewModal vm;

        /// <summary>
        /// Rows for dataGridMonth in the monthly view; each wraps one JSON object so columns can
        /// bind through the Values dictionary.
        /// </summary>
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }
        /// <summary>
        /// Raw monthly rows as parsed from the server. The keys of the first row decide which grid
        /// columns are created.
        /// </summary>
        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }
        /// <summary>
        /// Used only by the detail path, which awaits AgeingDetailsData before reading
        /// AgeingDetailsTable from SQLite.
        /// </summary>
        GetServerDatas _datas = new GetServerDatas();

        /// <summary>
        /// One HttpClient per page instance, reused for every monthly fetch instead of being
        /// created per request.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        public AgeingDetails()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // The handler is attached before InitializeComponent, but it touches the slab and
            // ageingType controls, which exist only after InitializeComponent has run.
            vm.DisplayInvalidLoginPrompt += () =>
                                        {
                                            setAgeingType();
                                        };
            // Builds the XAML controls (slab, dataGrid, dataGridMonth, Summary, Export and others)
            // that the handlers below reference by name.
            InitializeComponent();
            try
            {
                // Any failure while computing the greeting text is swallowed, so the page still
                // opens with the label at its XAML default.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Forces a fresh detail load. Setting IsChecked to false and then true guarantees a state
        /// change even when slab is already checked, so Slab_StateChanged receives IsChecked true
        /// and calls getAgeing("1"). The ageingType control is then enabled.
        /// </summary>
        void setAgeingType()
        {
            ((Syncfusion.XForms.Buttons.ToggleButton)slab).IsChecked = false;
            ((Syncfusion.XForms.Buttons.ToggleButton)slab).IsChecked = true;
            ageingType.IsEnabled = true;
        }

        /// <summary>
        /// Opens or closes the side navigation drawer.
        /// </summary>
        void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        /// <summary>
        /// Hides the backdrop's back layer, where the filter controls live, so the front layer with
        /// the results is shown.
        /// </summary>
        void Filter_Clicked(object sender, EventArgs e)
        {
            IsBackLayerRevealed = false;
        }

        /// <summary>
        /// Replaces the whole navigation root with a new MainPage, dropping this page and its back
        /// stack.
        /// </summary>
        void Logout_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// Exports the current detail data to a PDF. Page one has a header image, a title, a small
        /// due-terms grid at y 50 and the 13-column ageing grid at y 120, followed by computed
        /// balance rows. Page two draws the slab and monthly summaries side by side. Company type
        /// "6" adds a product page. The document is written to a memory stream, closed, and passed
        /// to the platform save-and-view service. It depends on state from a prior getAgeing("1"),
        /// and any exception aborts the export with no message.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A4 portrait with an 8-point margin on every side. Page widths used below for
                // centring come from PageSettings, so they include the margins.
                PdfDocument document = new PdfDocument
                {
                    PageSettings =
                            {
                                Size = PdfPageSize.A4,
                                Orientation = PdfPageOrientation.Portrait,
                                Margins = {All=8}
                            }
                };

                // create a page
                PdfPage page = document.Pages.Add();
                // Load the image as stream
                Stream imageStream;
                // Company type "6" gets a different embedded header image. Both resources are read
                // from the App assembly's manifest resources by full resource name.
                if (GeneralUrls.LogCType != ("6"))
                {
                    imageStream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("ralveTro.header.png");
                }
                else
                {
                    imageStream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("ralveTro.privotor.png");
                }

                PdfBitmap pdfBitmap = new PdfBitmap(imageStream);
                // The header is a 50-point band as wide as the first page's client area. It is
                // assigned to document.Template.Top, so it repeats on every page, including the
                // summary and product pages added later.
                PdfPageTemplateElement header = new PdfPageTemplateElement(new Syncfusion.Drawing.RectangleF(0, 0, document.Pages[0].GetClientSize().Width, 50));
                header.Graphics.DrawImage(pdfBitmap, new Syncfusion.Drawing.PointF(0, 0), new Syncfusion.Drawing.SizeF(document.Pages[0].GetClientSize().Width, 50));
                document.Template.Top = header;
                PdfGraphics graphics = page.Graphics;
                PdfFont font = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold);
                // Title placed a quarter of the page width from the left. It reads dataList[0], so
                // an empty list throws here; after a detail load index 0 is at worst the synthetic
                // total row, whose CustomerName is unset.
                graphics.DrawString("Ageing Details As On " + GeneralUrls.EndDateValue + " -" + dataList[0].CustomerName, font, PdfBrushes.SeaGreen, new Syncfusion.Drawing.PointF(document.PageSettings.Width / 4f, 20));

                //Pdf cell Styling
                var cellstyle = new PdfStringFormat();
                cellstyle.LineAlignment = PdfVerticalAlignment.Middle;
                cellstyle.Alignment = PdfTextAlignment.Center;

                PdfGrid grid = new PdfGrid();
                // 13 columns: Date, Voucher#, LPONo, eight ageing buckets (indices 3 to 10), Net
                // (11) and the running sum (12). The summary rows below span columns 0 to 10 and
                // put their figure in column 11.
                grid.Columns.Add(13);
                grid.Headers.Add(1);
                PdfGridRow header1 = grid.Headers[0];
                header1.Style.Font = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold);
                header1.Style.BackgroundBrush = PdfBrushes.CadetBlue;
                header1.Style.TextBrush = PdfBrushes.White;
                header1.Cells[0].Value = "Date";
                header1.Cells[0].StringFormat = cellstyle;
                header1.Cells[1].Value = "Voucher#";
                header1.Cells[1].StringFormat = cellstyle;
                header1.Cells[2].Value = "LPONo";
                header1.Cells[2].StringFormat = cellstyle;
                header1.Cells[3].Value = "0-30 Days";
                header1.Cells[3].StringFormat = cellstyle;
                header1.Cells[4].Value = "31-60 Days";
                header1.Cells[4].StringFormat = cellstyle;
                header1.Cells[5].Value = "61-90 Days";
                header1.Cells[5].StringFormat = cellstyle;
                header1.Cells[6].Value = "91-120 Days";
                header1.Cells[6].StringFormat = cellstyle;
                header1.Cells[7].Value = "121-150 Days";
                header1.Cells[7].StringFormat = cellstyle;
                header1.Cells[8].Value = "151-180 Days";
                header1.Cells[8].StringFormat = cellstyle;
                header1.Cells[9].Value = "181-365 Days";
                header1.Cells[9].StringFormat = cellstyle;
                header1.Cells[10].Value = ">365 Days";
                header1.Cells[10].StringFormat = cellstyle;
                header1.Cells[11].Value = "Net";
                header1.Cells[11].StringFormat = cellstyle;
                header1.Cells[12].Value = "CUSUM";
                header1.Cells[12].StringFormat = cellstyle;

                PdfStringFormat rightAligned = new PdfStringFormat();
                rightAligned.LineAlignment = PdfVerticalAlignment.Middle;
                rightAligned.Alignment = PdfTextAlignment.Right;

                PdfStringFormat leftAligned = new PdfStringFormat();
                leftAligned.LineAlignment = PdfVerticalAlignment.Middle;
                leftAligned.Alignment = PdfTextAlignment.Left;

                // Running total of NetAmount over real invoice rows only. It feeds the Balance,
                // Net Balance and Present Exposure rows and the appended summary rows on page two.
                var cummSum = 0d;
                for (int i = 0; i < dataList.Count; i++)
                {
                    PdfGridRow row4 = grid.Rows.Add();
                    row4.Style.TextBrush = PdfBrushes.SeaGreen;
                    row4.Cells[0].Value = dataList[i].InvoiceDate;
                    row4.Cells[0].StringFormat = cellstyle;
                    // Real rows drop the first four characters of the voucher number. The last row
                    // is the synthetic total whose VoucherNo is ":", which is too short to trim,
                    // so it is shown unchanged.
                    row4.Cells[1].Value = i != dataList.Count - 1 ? dataList[i].VoucherNo.Remove(0, 4) : dataList[i].VoucherNo;
                    row4.Cells[1].StringFormat = cellstyle;
                    row4.Cells[2].Value = dataList[i].LPONo;
                    row4.Cells[2].StringFormat = leftAligned;
                    // Null bucket values print as 0.00. Parsing uses the current culture, which
                    // matches the "N" strings written into the total row by getAgeing.
                    row4.Cells[3].Value = Convert.ToDouble(dataList[i].ZeroToThirty ?? "0.00").ToString("N");
                    row4.Cells[3].StringFormat = rightAligned;
                    row4.Cells[4].Value = Convert.ToDouble(dataList[i].ThirtyOneToSixty ?? "0.00").ToString("N");
                    row4.Cells[4].StringFormat = rightAligned;
                    row4.Cells[5].Value = Convert.ToDouble(dataList[i].SixtyOneToNinty ?? "0.00").ToString("N");
                    row4.Cells[5].StringFormat = rightAligned;
                    row4.Cells[6].Value = Convert.ToDouble(dataList[i].NintyOneToOneTwenty ?? "0.00").ToString("N");
                    row4.Cells[6].StringFormat = rightAligned;
                    row4.Cells[7].Value = Convert.ToDouble(dataList[i].OneTwentyOneToOneFifty ?? "0.00").ToString("N");
                    row4.Cells[7].StringFormat = rightAligned;
                    row4.Cells[8].Value = Convert.ToDouble(dataList[i].OneFiftyOneToOneEighty ?? "0.00").ToString("N");
                    row4.Cells[8].StringFormat = rightAligned;
                    row4.Cells[9].Value = Convert.ToDouble(dataList[i].OneEightyOneToThreeSixtyFive ?? "0.00").ToString("N");
                    row4.Cells[9].StringFormat = rightAligned;
                    row4.Cells[10].Value = Convert.ToDouble(dataList[i].GreaterThanThreeSixty ?? "0.00").ToString("N");
                    row4.Cells[10].StringFormat = rightAligned;
                    row4.Cells[11].Value = Convert.ToDouble(dataList[i].NetAmount ?? "0.00").ToString("N");
                    row4.Cells[11].StringFormat = rightAligned;
                    // Every row except the last is an invoice row. The last is the total row that
                    // getAgeing appended.
                    if (i != dataList.Count - 1)
                    {
                        // Background colour follows the row's Status text: "Due" is light yellow,
                        // "Over Due" is gold, anything else is white. The same two colours mark
                        // the Due and Over Due figures further down.
                        if (dataList[i].Status == "Due")
                        {
                            row4.Style.BackgroundBrush = PdfBrushes.LightGoldenrodYellow;
                        }
                        else if (dataList[i].Status == "Over Due")
                        {
                            row4.Style.BackgroundBrush = PdfBrushes.Gold;
                        }
                        else
                        {
                            row4.Style.BackgroundBrush = PdfBrushes.White;
                        }
                        // CumulativeSum is parsed with the invariant culture, so a "." decimal
                        // separator is expected whatever the device culture.
                        row4.Cells[12].Value = double.Parse(dataList[i].CumulativeSum ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        row4.Cells[12].StringFormat = cellstyle;

                        row4.Style.Font = new PdfStandardFont(PdfFontFamily.Helvetica, 7, PdfFontStyle.Regular);
                        // No null fallback here, unlike the cell above; a null NetAmount on an
                        // invoice row throws and ends the export.
                        cummSum += double.Parse(dataList[i].NetAmount);
                    }
                    else
                    {
                        // The total row merges Date, Voucher# and LPONo into one right-aligned
                        // "Total" label. Its bucket and Net cells already hold the sums computed
                        // in getAgeing, and its CUSUM cell stays empty.
                        row4.Cells[0].ColumnSpan = 3;
                        row4.Cells[0].StringFormat = rightAligned;
                        row4.Style.Font = new PdfStandardFont(PdfFontFamily.Helvetica, 7, PdfFontStyle.Bold);
                        row4.Cells[0].Value = "Total";
                    }

                }

                // Each summary row below follows the same shape: an 11-column label cell, right
                // aligned, with the value in column 11.
                PdfGridRow row5 = grid.Rows.Add();
                row5.Style.TextBrush = PdfBrushes.SeaGreen;
                PdfGridCell cell1 = row5.Cells[0];
                cell1.ColumnSpan = 11;
                cell1.Value = "Balance";
                cell1.StringFormat = rightAligned;
                row5.Cells[11].Value = cummSum.ToString("N");
                row5.Cells[11].StringFormat = rightAligned;

                PdfGridRow row6 = grid.Rows.Add();
                row6.Style.TextBrush = PdfBrushes.SeaGreen;
                PdfGridCell cell2 = row6.Cells[0];
                cell2.ColumnSpan = 11;
                cell2.Value = "On Account";
                cell2.StringFormat = rightAligned;
                row6.Cells[11].Value = Convert.ToDouble(dataList[0].OnAccount, CultureInfo.InvariantCulture).ToString("N");
                row6.Cells[11].StringFormat = rightAligned;

                PdfGridRow row7 = grid.Rows.Add();
                row7.Style.TextBrush = PdfBrushes.SeaGreen;
                PdfGridCell cell3 = row7.Cells[0];
                cell3.ColumnSpan = 11;
                cell3.Value = "UnAdjusted";
                cell3.StringFormat = rightAligned;
                row7.Cells[11].Value = Convert.ToDouble(dataList[0].UnAdjusted, CultureInfo.InvariantCulture).ToString("N");
                row7.Cells[11].StringFormat = rightAligned;
                // Net balance = invoice total + on account − unadjusted. Example: cummSum 1,000,
                // OnAccount 200 and UnAdjusted 50 give 1,150.
                double netbalance = (cummSum + (Convert.ToDouble(dataList[0].OnAccount ?? "0.00", CultureInfo.InvariantCulture)) - (Convert.ToDouble(dataList[0].UnAdjusted ?? "0.00", CultureInfo.InvariantCulture)));
                PdfGridRow row8 = grid.Rows.Add();
                row8.Style.TextBrush = PdfBrushes.SaddleBrown;
                PdfGridCell cell4 = row8.Cells[0];
                cell4.ColumnSpan = 11;
                cell4.Value = "Net Balance";
                cell4.StringFormat = rightAligned;
                row8.Cells[11].Value = netbalance.ToString("N");
                row8.Cells[11].StringFormat = rightAligned;

                PdfGridRow row9 = grid.Rows.Add();
                row9.Style.TextBrush = PdfBrushes.SeaGreen;
                PdfGridCell cell5 = row9.Cells[0];
                cell5.ColumnSpan = 11;
                cell5.Value = "PDC In Hand";
                cell5.StringFormat = rightAligned;
                row9.Cells[11].Value = Convert.ToDouble(dataList[0].PDCInHand ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                row9.Cells[11].StringFormat = rightAligned;

                PdfGridRow row10 = grid.Rows.Add();
                row10.Style.TextBrush = PdfBrushes.SaddleBrown;
                PdfGridCell cell6 = row10.Cells[0];
                cell6.ColumnSpan = 11;
                cell6.Value = "Present Exposure";
                cell6.StringFormat = rightAligned;
                // Present exposure adds PDC in hand to the net balance. Continuing the example,
                // PDCInHand 300 gives 1,450.
                row10.Cells[11].Value = (Convert.ToDouble(dataList[0].PDCInHand ?? "0.00", CultureInfo.InvariantCulture) + netbalance).ToString("N");
                row10.Cells[11].StringFormat = rightAligned;

                PdfGridRow row11 = grid.Rows.Add();
                row11.Style.TextBrush = PdfBrushes.IndianRed;
                PdfGridCell cell7 = row11.Cells[0];
                cell7.ColumnSpan = 11;
                cell7.Value = "Over Due Amount";
                cell7.StringFormat = rightAligned;
                // The remaining figures come from the first due-data row, with null values shown
                // as 0.00.
                row11.Cells[11].Value = Convert.ToDouble(dueDataList[0].OverDueAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                row11.Cells[11].StringFormat = rightAligned;
                row11.Cells[11].Style.BackgroundBrush = PdfBrushes.Gold;

                PdfGridRow row12 = grid.Rows.Add();
                row12.Style.TextBrush = PdfBrushes.IndianRed;
                PdfGridCell cell8 = row12.Cells[0];
                cell8.ColumnSpan = 11;
                cell8.Value = "Due Amount";
                cell8.StringFormat = rightAligned;
                row12.Cells[11].Value = Convert.ToDouble(dueDataList[0].DueAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                row12.Cells[11].StringFormat = rightAligned;
                row12.Cells[11].Style.BackgroundBrush = PdfBrushes.LightGoldenrodYellow;

                PdfGridRow row13 = grid.Rows.Add();
                row13.Style.TextBrush = PdfBrushes.IndianRed;
                PdfGridCell cell9 = row13.Cells[0];
                cell9.ColumnSpan = 11;
                cell9.Value = "Total Due Amount";
                cell9.StringFormat = rightAligned;
                // The "Total Due Amount" label shows CollectionTarget, and the same value appears
                // again in the small grid below.
                row13.Cells[11].Value = Convert.ToDouble(dueDataList[0].CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                row13.Cells[11].StringFormat = rightAligned;

                // Two fixed 100-point columns of label and value, placed in the gap between the
                // title and the main grid.
                PdfGrid dueGrid = new PdfGrid();
                dueGrid.Columns.Add(2);
                dueGrid.Columns[0].Width = 100;
                dueGrid.Columns[1].Width = 100;

                PdfGridRow row15 = dueGrid.Rows.Add();
                row15.Style.TextBrush = PdfBrushes.IndianRed;
                row15.Cells[0].Value = "Payment Terms";
                row15.Cells[0].StringFormat = leftAligned;
                row15.Cells[1].Value = dueDataList[0].PaymentTerms;
                row15.Cells[1].StringFormat = leftAligned;

                PdfGridRow row16 = dueGrid.Rows.Add();
                row16.Style.TextBrush = PdfBrushes.IndianRed;
                row16.Cells[0].Value = "Total CDC Amount";
                row16.Cells[0].StringFormat = leftAligned;
                row16.Cells[1].Value = Convert.ToDouble(dueDataList[0].CDCAmt ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                row16.Cells[1].StringFormat = leftAligned;

                PdfGridRow row17 = dueGrid.Rows.Add();
                row17.Style.TextBrush = PdfBrushes.IndianRed;
                row17.Cells[0].Value = "Total PDC Amount";
                row17.Cells[0].StringFormat = leftAligned;
                row17.Cells[1].Value = Convert.ToDouble(dueDataList[0].PDCAmt ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                row17.Cells[1].StringFormat = leftAligned;

                PdfGridRow row18 = dueGrid.Rows.Add();
                row18.Style.TextBrush = PdfBrushes.IndianRed;
                row18.Cells[0].Value = "Total Due Amount";
                row18.Cells[0].StringFormat = leftAligned;
                row18.Cells[1].Value = Convert.ToDouble(dueDataList[0].CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                row18.Cells[1].StringFormat = leftAligned;
                row18.Style.Font = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold);

                // Drawn a third of the page width from the left, 50 points down, which is the
                // lower edge of the header template band.
                dueGrid.Draw(page, new Syncfusion.Drawing.PointF(document.PageSettings.Width / 3f, 50));

                // The main grid starts at y 120, below the due grid's four rows, and continues
                // onto new pages if the rows do not fit.
                grid.Draw(page, new Syncfusion.Drawing.PointF(0, 120));

                //New page for Ageing summary
                PdfPage summaryPage = document.Pages.Add();
                // The summary page title reuses the bold 8-point font and sits a third of the page
                // width in.
                PdfGraphics summaryGraphics = summaryPage.Graphics;
                summaryGraphics.DrawString("Ageing Summary - " + dataList[0].CustomerName, font, PdfBrushes.SeaGreen, new Syncfusion.Drawing.PointF(document.PageSettings.Width / 3f, 20));



                // CreateTable makes sure the table exists, so reading it on a fresh database
                // yields an empty list instead of failing.
                slabDataList = new List<SlabAgeingTable>();
                using (SQLiteConnection slab_conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    slab_conn.CreateTable<SlabAgeingTable>();
                    slabDataList = slab_conn.Table<SlabAgeingTable>().ToList();
                }

                // Six computed rows follow the stored slab rows, mirroring the page-one summary.
                // Values are stored as "N" strings and parsed back when drawn.
                slabDataList.Add(new SlabAgeingTable() { RptPeriod = "Balance", NetBalance = cummSum.ToString("N") });
                slabDataList.Add(new SlabAgeingTable() { RptPeriod = "On Account", NetBalance = Convert.ToDouble(dataList[0].OnAccount, CultureInfo.InvariantCulture).ToString("N") });
                slabDataList.Add(new SlabAgeingTable() { RptPeriod = "UnAdjusted", NetBalance = Convert.ToDouble(dataList[0].UnAdjusted, CultureInfo.InvariantCulture).ToString("N") });
                slabDataList.Add(new SlabAgeingTable() { RptPeriod = "Net Balance", NetBalance = netbalance.ToString("N") });
                slabDataList.Add(new SlabAgeingTable() { RptPeriod = "PDC In Hand", NetBalance = Convert.ToDouble(dataList[0].PDCInHand, CultureInfo.InvariantCulture).ToString("N") });
                slabDataList.Add(new SlabAgeingTable() { RptPeriod = "Present Exposure", NetBalance = (Convert.ToDouble(dataList[0].PDCInHand ?? "0.00", CultureInfo.InvariantCulture) + netbalance).ToString("N") });


                PdfGrid slabPdfGrid = new PdfGrid();
                slabPdfGrid.Columns.Add(2);
                slabPdfGrid.Columns[0].Width = 100;
                slabPdfGrid.Columns[1].Width = 100;
                slabPdfGrid.Headers.Add(1);
                PdfGridRow slabHeader = slabPdfGrid.Headers[0];
                slabHeader.Style.Font = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold);
                slabHeader.Style.BackgroundBrush = PdfBrushes.CadetBlue;
                slabHeader.Style.TextBrush = PdfBrushes.White;
                slabHeader.Cells[0].Value = "Slab";
                slabHeader.Cells[0].StringFormat = cellstyle;
                slabHeader.Cells[1].Value = "Balance";
                slabHeader.Cells[1].StringFormat = cellstyle;

                for (int i = 0; i < slabDataList.Count; i++)
                {
                    PdfGridRow slabPdfRow = slabPdfGrid.Rows.Add();
                    slabPdfRow.Style.TextBrush = PdfBrushes.SeaGreen;
                    slabPdfRow.Cells[0].Value = slabDataList[i].RptPeriod;
                    slabPdfRow.Cells[0].StringFormat = leftAligned;
                    slabPdfRow.Cells[1].Value = Convert.ToDouble(slabDataList[i].NetBalance).ToString("N");
                    slabPdfRow.Cells[1].StringFormat = rightAligned;
                    // The last row, always Present Exposure because it is appended last, is drawn
                    // in brown to set it apart.
                    if (i == slabDataList.Count - 1)
                    {
                        slabPdfRow.Style.TextBrush = PdfBrushes.SaddleBrown;
                    }
                }

                // The slab grid sits at x 100; the monthly grid is drawn at x 310 so the two
                // 200-point grids stand side by side.
                slabPdfGrid.Draw(summaryPage, new Syncfusion.Drawing.PointF(100, 50));



                // The connection variable reuses the name slab_conn but opens a separate
                // connection for the monthly table.
                monthDataList = new List<MonthlyAgeingTable>();
                using (SQLiteConnection slab_conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    slab_conn.CreateTable<MonthlyAgeingTable>();
                    monthDataList = slab_conn.Table<MonthlyAgeingTable>().ToList();
                }

                monthDataList.Add(new MonthlyAgeingTable() { RptPeriod = "Balance", NetBalance = cummSum.ToString("N") });
                monthDataList.Add(new MonthlyAgeingTable() { RptPeriod = "On Account", NetBalance = Convert.ToDouble(dataList[0].OnAccount, CultureInfo.InvariantCulture).ToString("N") });
                monthDataList.Add(new MonthlyAgeingTable() { RptPeriod = "UnAdjusted", NetBalance = Convert.ToDouble(dataList[0].UnAdjusted, CultureInfo.InvariantCulture).ToString("N") });
                monthDataList.Add(new MonthlyAgeingTable() { RptPeriod = "Net Balance", NetBalance = netbalance.ToString("N") });
                monthDataList.Add(new MonthlyAgeingTable() { RptPeriod = "PDC In Hand", NetBalance = Convert.ToDouble(dataList[0].PDCInHand, CultureInfo.InvariantCulture).ToString("N") });
                monthDataList.Add(new MonthlyAgeingTable() { RptPeriod = "Present Exposure", NetBalance = (Convert.ToDouble(dataList[0].PDCInHand ?? "0.00", CultureInfo.InvariantCulture) + netbalance).ToString("N") });


                PdfGrid monthPdfGrid = new PdfGrid();
                monthPdfGrid.Columns.Add(2);
                monthPdfGrid.Columns[0].Width = 100;
                monthPdfGrid.Columns[1].Width = 100;
                monthPdfGrid.Headers.Add(1);
                PdfGridRow monthHeader = monthPdfGrid.Headers[0];
                monthHeader.Style.Font = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold);
                monthHeader.Style.BackgroundBrush = PdfBrushes.CadetBlue;
                monthHeader.Style.TextBrush = PdfBrushes.White;
                monthHeader.Cells[0].Value = "Month";
                monthHeader.Cells[0].StringFormat = cellstyle;
                monthHeader.Cells[1].Value = "Balance";
                monthHeader.Cells[1].StringFormat = cellstyle;

                for (int i = 0; i < monthDataList.Count; i++)
                {
                    PdfGridRow monthPdfRow = monthPdfGrid.Rows.Add();
                    monthPdfRow.Style.TextBrush = PdfBrushes.SeaGreen;
                    monthPdfRow.Cells[0].Value = monthDataList[i].RptPeriod;
                    monthPdfRow.Cells[0].StringFormat = leftAligned;
                    monthPdfRow.Cells[1].Value = Convert.ToDouble(monthDataList[i].NetBalance ?? "0.00").ToString("N");
                    monthPdfRow.Cells[1].StringFormat = rightAligned;
                    if (i == monthDataList.Count - 1)
                    {
                        monthPdfRow.Style.TextBrush = PdfBrushes.SaddleBrown;
                    }
                }

                monthPdfGrid.Draw(summaryPage, new Syncfusion.Drawing.PointF(310, 50));

                // The product category page is added only for company type "6", the same value
                // that selects the alternate header image.
                if (GeneralUrls.LogCType == ("6"))
                {
                    PdfPage productPage = document.Pages.Add();
                    PdfGraphics productGraphics = productPage.Graphics;
                    productGraphics.DrawString("Product Category Wise Summary - " + dataList[0].CustomerName, font, PdfBrushes.SeaGreen, new Syncfusion.Drawing.PointF(document.PageSettings.Width / 4f, 20));

                    productDataList = new List<ProductAgeingTable>();
                    using (SQLiteConnection product_conn = new SQLiteConnection(App.DatabasePath, true))
                    {
                        product_conn.CreateTable<ProductAgeingTable>();
                        productDataList = product_conn.Table<ProductAgeingTable>().ToList();
                    }

                    // The Total row sums the stored Balance strings in the current culture. It is
                    // added after reading, so it is not part of its own sum.
                    productDataList.Add(new ProductAgeingTable() { ProductCategory = "Total", Balance = productDataList.Sum(x => Convert.ToDouble(x.Balance)).ToString("N") });



                    PdfGrid prodPdfGrid = new PdfGrid();
                    prodPdfGrid.Columns.Add(2);
                    // Each column is a third of the page width, so together the grid fills two
                    // thirds of it.
                    prodPdfGrid.Columns[0].Width = document.PageSettings.Width / 3f;
                    prodPdfGrid.Columns[1].Width = document.PageSettings.Width / 3f;
                    prodPdfGrid.Headers.Add(1);
                    PdfGridRow prodHeader = prodPdfGrid.Headers[0];
                    prodHeader.Style.Font = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold);
                    prodHeader.Style.BackgroundBrush = PdfBrushes.CadetBlue;
                    prodHeader.Style.TextBrush = PdfBrushes.White;
                    prodHeader.Cells[0].Value = "Category";
                    prodHeader.Cells[0].StringFormat = cellstyle;
                    prodHeader.Cells[1].Value = "Balance";
                    prodHeader.Cells[1].StringFormat = cellstyle;

                    for (int i = 0; i < productDataList.Count; i++)
                    {
                        PdfGridRow prodPdfRow = prodPdfGrid.Rows.Add();
                        prodPdfRow.Style.TextBrush = PdfBrushes.SeaGreen;
                        prodPdfRow.Cells[0].Value = productDataList[i].ProductCategory;
                        prodPdfRow.Cells[0].StringFormat = leftAligned;
                        prodPdfRow.Cells[1].Value = Convert.ToDouble(productDataList[i].Balance).ToString("N");
                        prodPdfRow.Cells[1].StringFormat = rightAligned;
                        if (i == productDataList.Count - 1)
                        {
                            prodPdfRow.Style.TextBrush = PdfBrushes.SaddleBrown;
                        }
                    }

                    prodPdfGrid.Draw(productPage, new Syncfusion.Drawing.PointF(100, 50));
                }

                // The stream stays open after the document is closed with Close(true), and it is
                // handed to the save service below.
                MemoryStream stream = new MemoryStream();
                document.Save(stream);

                //Close the document.
                document.Close(true);

                // Save the document in the local location
                string ldateTime = (dataList[0].CustomerName + DateTime.Now.ToString()).Replace("/", "_").Replace(":", "_");
                // The file name is the customer name plus the current local time text, with
                // slashes, colons and hyphens replaced by underscores so the separators are not
                // used in the file name.
                ldateTime = ldateTime.Replace("-", "_");
                // The PDF is saved and opened through the platform ISavePdf implementation
                // registered with DependencyService.
                string documentName = ldateTime + "Ageingdocuments.pdf";
                //Save and launch the pdf
                await DependencyService.Get<Utils.ISavePdf>().SaveAndView(documentName, "application/pdf", stream);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Pushes the summary page onto the navigation stack. The button is enabled only after a
        /// detail load.
        /// </summary>
        void Summary_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AgeingSummary());
        }

        /// <summary>
        /// Fires for both check and uncheck. Only a definite true value starts a detail load (type
        /// "1").
        /// </summary>
        void Slab_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (e.IsChecked.HasValue)
            {
                if (e.IsChecked.Value)
                {
                    getAgeing("1");
                }
            }
        }

        /// <summary>
        /// Loads one of two ageing views with the current global filters. Type "1" awaits
        /// AgeingDetailsData, reads AgeingDetailsTable and DueDataAgeingTable from SQLite, appends
        /// a total row and enables Summary and Export. Any other type fetches JSON from
        /// get_ageing_url, cuts the monthAgeing array out of the result string and rebuilds
        /// dataGridMonth's columns. async void means callers cannot await it; failures land in the
        /// catch below.
        /// </summary>
        async void getAgeing(string ageingType)
        {
            try
            {
                int customerVal = GeneralUrls.CustomerValue;
                int ageing = Convert.ToInt32(ageingType);
                int salemanVal = GeneralUrls.SalesmanValue;
                // LogCType is a string setting; converting it to int means a non-numeric value
                // throws before anything loads.
                int logcType = Convert.ToInt32(GeneralUrls.LogCType);
                int prodVal = GeneralUrls.ProductValue;
                int branchVal = GeneralUrls.BranchValue;
                int warehouseVal = GeneralUrls.WarehouseValue;
                int paymentModeVal = GeneralUrls.PaymentModeValue;
                int divisionVal = GeneralUrls.DivisionValue;
                string startDate = GeneralUrls.StartDateValue;
                string endDate = GeneralUrls.EndDateValue;

                // One connection serves both SQLite reads in the detail branch. The monthly branch
                // opens it but does not use it.
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    if (ageingType.Equals("1"))
                    {
                        // Clearing ItemsSource first means the grid shows nothing while the data
                        // call is awaited.
                        dataGrid.ItemsSource = null;
                        dataGrid.IsVisible = true;
                        dataGridMonth.IsVisible = false;
                        await _datas.AgeingDetailsData(customerVal.ToString(), ageingType, salemanVal.ToString(), logcType.ToString(), prodVal.ToString(), branchVal.ToString(), warehouseVal.ToString(), paymentModeVal.ToString(), divisionVal.ToString(), startDate, endDate);

                        // CreateTable guards against a missing table, so an empty result produces
                        // only the appended total row.
                        conn.CreateTable<AgeingDetailsTable>();
                        var data = conn.Table<AgeingDetailsTable>().ToList();
                        dataList = data;
                        dataList.Add(new AgeingDetailsTable() { InvoiceDate = "Total", VoucherNo = ":", ZeroToThirty = data.Sum(x => Convert.ToDouble(x.ZeroToThirty)).ToString("N"), ThirtyOneToSixty = data.Sum(x => Convert.ToDouble(x.ThirtyOneToSixty)).ToString("N"), SixtyOneToNinty = data.Sum(x => Convert.ToDouble(x.SixtyOneToNinty)).ToString("N"), NintyOneToOneTwenty = data.Sum(x => Convert.ToDouble(x.NintyOneToOneTwenty)).ToString("N"), OneTwentyOneToOneFifty = data.Sum(x => Convert.ToDouble(x.OneTwentyOneToOneFifty)).ToString("N"), OneFiftyOneToOneEighty = data.Sum(x => Convert.ToDouble(x.OneFiftyOneToOneEighty)).ToString("N"), OneEightyOneToThreeSixtyFive = data.Sum(x => Convert.ToDouble(x.OneEightyOneToThreeSixtyFive)).ToString("N"), GreaterThanThreeSixty = data.Sum(x => Convert.ToDouble(x.GreaterThanThreeSixty)).ToString("N"), NetAmount = data.Sum(x => Convert.ToDouble(x.NetAmount)).ToString("N"), ElapsedDays = "", CollectionMonth = "", Status = "" });

                        // The grid is bound to the list that already holds the total row, so the
                        // total shows as its last line.
                        dataGrid.ItemsSource = data;

                        // Summary and Export depend on dataList and dueDataList, so they are
                        // enabled only here.
                        Summary.IsEnabled = true;
                        Export.IsEnabled = true;
                        IsBackLayerRevealed = true;

                        // Loaded after the detail rows. The PDF reads only its first element.
                        conn.CreateTable<DueDataAgeingTable>();
                        dueDataList = conn.Table<DueDataAgeingTable>().ToList();
                    }
                    else
                    {
                        // The monthly branch disables Summary and Export because the export reads
                        // detail data, not monthly data.
                        dataGridMonth.ItemsSource = null;
                        dataGrid.IsVisible = false;
                        dataGridMonth.IsVisible = true;
                        Summary.IsEnabled = false;
                        Export.IsEnabled = false;

                        // The loading indicator is hidden after the JSON is cut out, or in the
                        // catch if any step before that throws.
                        UserDialogs.Instance.ShowLoading("Please wait...");
                        // Every filter becomes a URL path segment in a fixed order after
                        // get_ageing_url, with the start and end date strings placed unescaped at
                        // the end.
                        string ageingJson = await client.GetStringAsync(GeneralUrls.get_ageing_url + customerVal.ToString() + "/" + ageingType + "/" + salemanVal.ToString() + "/" + logcType.ToString() + "/" + prodVal.ToString() + "/" + branchVal.ToString() + "/" + warehouseVal.ToString() + "/" + paymentModeVal.ToString() + "/" + divisionVal.ToString() + "/" + startDate + "/" + endDate);

                        // The response wraps a string result. The text before the "monthAgeing"
                        // marker is taken, then fixed 13-character and 3-character cuts from the
                        // front and back are expected to leave a JSON array of objects.
                        var AgeingData = JsonConvert.DeserializeObject<GetAgeingDetailsFull>(ageingJson);
                        var before = GetDataList.Before(AgeingData.GetAgeingDetailsFullResult, "monthAgeing");
                        var trimmed = before.Remove(0, 13);
                        var monthAgeingJson = trimmed.Remove(trimmed.Length - 3, 3);
                        UserDialogs.Instance.HideLoading();

                        DynamicJsonCollection = new List<Dictionary<string, object>>();
                        DynamicCollection = new ObservableCollection<DynamicModel>();
                        // Each JSON object becomes a key-to-value dictionary, so the column set
                        // can vary between responses.
                        DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(monthAgeingJson);
                        DynamicCollection = PopulateData();

                        if (dataGridMonth.Columns.Count > 0)
                        {
                            // i captures the starting column count once, and index 0 is removed
                            // that many times, which clears every existing column without skipping
                            // any as indexes shift.
                            for (int i = dataGridMonth.Columns.Count, j = 0; j < i; j++)
                            {
                                dataGridMonth.Columns.RemoveAt(0);
                            }
                        }

                        // Rows are bound before the new columns are added.
                        dataGridMonth.ItemsSource = DynamicCollection;

                        // Column set is taken from the first row only. An empty array makes this
                        // index throw, which lands in the catch.
                        foreach (var item in DynamicJsonCollection[0])
                        {
                            // These six keys are left out of the grid; every other key becomes a
                            // numeric column.
                            if (!item.Key.Equals("ElapsedDays") && !item.Key.Equals("DueDays") && !item.Key.Equals("CollCuttOffDate") && !item.Key.Equals("CompanyType") && !item.Key.Equals("OnAccount") && !item.Key.Equals("UnAdjusted"))
                            {
                                // MappingName uses an indexer path into DynamicModel.Values, so
                                // each column reads its key from the row's dictionary and formats
                                // it with "N".
                                dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn
                                {
                                    HeaderText = item.Key,
                                    MappingName = "Values[" + item.Key + "]",
                                    Format = "N"
                                });
                            }
                        }

                    }

                }
            }
            catch (Exception)
            {
                // On failure the back layer is revealed again and any loading indicator is
                // dismissed; no error is shown.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Wraps each parsed dictionary in a DynamicModel, in order, so the grid can bind columns
        /// through Values[key].
        /// </summary>
        ObservableCollection<DynamicModel> PopulateData()
        {
            ObservableCollection<DynamicModel> list = new ObservableCollection<DynamicModel>();
            foreach (Dictionary<string, object> item in DynamicJsonCollection)
            {
                DynamicModel memberInfo = new DynamicModel
                {
                    Values = item
                };

                list.Add(memberInfo);
            }

            return list;
        }

        /// <summary>
        /// Same check as Slab_StateChanged, but a true value loads the monthly view (type "2").
        /// </summary>
        void Month_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (e.IsChecked.HasValue)
            {
                if (e.IsChecked.Value)
                {
                    getAgeing("2");
                }
            }
        }
    }
}
