/*
 * Declares the page's controls as private fields that stay null until InitializeComponent assigns
 * them, so code running earlier sees null. Each template loader's LoadDataTemplate builds a fresh
 * view from its template on every call. The caller sets parentValues and root; the loader itself
 * does not read them.
 */
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfNavigationDrawer.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;

namespace ralveTro.Views
{
    // The controls that DataForm.Layout.cs' hand-written InitializeComponent builds (a XAML would declare them),
    // and its two template loaders, which hand out the menu templates of DataForm.MenuTemplates.cs.
    public partial class DataForm
    {
        SfNavigationDrawer navigationDrawer; Grid mainContentView; SfButton hamburgerButton; StackLayout custDetails; ListView listView;
        Label lblCustomer, CreditLimit, CreditDays, OutStanding, AvailBalnce, AvgSales, CollectionTrgt, greetingLbl;
        SfAutoComplete collectionFeedback, paymentTerms;
        Entry reminderOn, chequeAmont, receiptNo, expectedValue, otherFeedback, posRemarks, siteName, lpoNo;
        SfTextInputLayout reminderOnstk, checkAmountstk, receiptNostk, expectedValuestk, otherFeedbackstk, posRemarksStk, siteNamestk, lpoNostk;
        SfRadioGroup pdcCdc, posExists; SfRadioButton pdc, cdc, no, yes; SfBorder brdTerms;
        Button btnPicCapture, btnAddItems, btnEndSession;

        /// <summary>
        /// GroupHeaderTemplateLoader builds from NameItemTemplate; MenuItemTemplateLoader, below,
        /// builds from MenuItemTemplate.
        /// </summary>
        class GroupHeaderTemplateLoader { public object[] parentValues; public DataForm root; public object LoadDataTemplate() => NameItemTemplate.CreateContent(); }
        class MenuItemTemplateLoader { public object[] parentValues; public DataForm root; public object LoadDataTemplate() => MenuItemTemplate.CreateContent(); }
    }
}
