/*
 * Attaches to an SfListView and installs a custom item generator, so that record rows are built as
 * ListViewItemExt while every other row type is built by the base generator. Each record row is
 * set fully transparent whenever it appears and fades to opaque over 400 ms, and that fade is
 * stopped once the row stops being visible. The file also holds a converter that inverts a bool,
 * which can be used inline in XAML because it provides itself as the markup value.
 */
using System;
using Xamarin.Forms;
using System.ComponentModel;
using System.Globalization;
using static Syncfusion.ListView.XForms.ListViewItem;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Internals;

namespace ralveTro.ViewModal
{
    [Preserve(AllMembers = true)]
    public class Behaviours : Xamarin.Forms.Behavior<Syncfusion.ListView.XForms.SfListView>
    {
        #region fields

        private SfListView listView;
        #endregion

        #region override methods

        /// <summary>
        /// Behavior&lt;SfListView&gt; only attaches to an SfListView, so the cast below yields the
        /// list view.
        /// </summary>
        protected override void OnAttachedTo(BindableObject bindable)
        {
            listView = bindable as SfListView;
            // The generator is swapped before the base call, so rows created after attaching come
            // from ItemGeneratorExt.
            listView.ItemGenerator = new ItemGeneratorExt(listView);
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            listView = null;
            base.OnDetachingFrom(bindable);
        }

        #endregion

    }

    public class ItemGeneratorExt : ItemGenerator
    {

        public ItemGeneratorExt(SfListView listview) : base(listview)
        { }

        protected override ListViewItem OnCreateListViewItem(int itemIndex, ItemType type, object data = null)
        {
            // Only data rows get the fade; headers, footers and group headers keep the default
            // item.
            if (type == ItemType.Record)
                return new ListViewItemExt();

            return base.OnCreateListViewItem(itemIndex, type, data);
        }

    }

    public class ListViewItemExt : ListViewItem
    {
        public ListViewItemExt()
        {
            PropertyChanged += OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Visibility")
            {
                // Stops the running fade, identified by its animation name, as soon as the row
                // becomes invisible.
                if (!Visibility)
                    this.AbortAnimation("FadeTo");
            }
        }

        protected override void OnItemAppearing()
        {
            // Reset on every appearance, so a reused item fades in again instead of showing at
            // full opacity.
            Opacity = 0;
            this.FadeTo(1, 400, easing: Easing.SinInOut);
            base.OnItemAppearing();
        }
    }

    public class BooleanConverter : IValueConverter, IMarkupExtension
    {
        #region IValueConverter region

        /// <summary>
        /// Converting to opposite to the Boolean value 
        /// </summary>
        /// <param name="value"> value is bool value</param>
        /// <returns>returns Boolean Value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a bool: a null or any other type makes the cast throw.
            return !(bool)value;
        }

        /// <summary>
        /// There is no need to convert Back the Value
        /// </summary>
        /// <param name="value">return the value</param>
        /// <returns>returns same value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
        #endregion

        #region IMarkUPExtension
        /// <summary>
        /// Providing the object for the BooleanConvertor 
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns Object</returns>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use the converter inline without declaring it as a
            // resource.
            return this;
        }
        #endregion
    }
}
