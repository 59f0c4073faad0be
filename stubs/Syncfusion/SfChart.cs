// Stand-in for Syncfusion SfChart (Syncfusion.SfChart.XForms).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        public ChartTitle Title { get; set; } = new ChartTitle();
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public ChartLegend Legend { get; set; }
        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();
        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        // The title, then per series its name, the axis titles and one line per data point (X: Y).
        public override IEnumerable<string> PhoneLines()
        {
            string title = Title?.Text;
            yield return PhoneHead("SfChart") + (string.IsNullOrEmpty(title) ? "" : ": " + title);
            foreach (var series in Series)
            {
                yield return "  " + series.GetType().Name + " " + series.Label +
                    " [" + PrimaryAxis?.Title?.Text + " / " + SecondaryAxis?.Title?.Text + "]";
                foreach (var point in series.Points())
                    yield return "    " + point;
            }
        }
    }

    public class ChartTitle : BindableObject
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
    }

    public class ChartAxisTitle : BindableObject
    {
        public string Text { get; set; }
    }

    public abstract class ChartAxis : BindableObject
    {
        public ChartAxisTitle Title { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
    }

    public class NumericalAxis : ChartAxis
    {
    }

    /// <summary>
    /// Empty here; Syncfusion's ChartLegend has visibility, placement and styling properties, none
    /// of which this stub keeps.
    /// </summary>
    public class ChartLegend : BindableObject
    {
    }

    public abstract class ChartBehavior : BindableObject
    {
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
    }

    public abstract class ChartSeries : BindableObject
    {
        public IEnumerable ItemsSource { get; set; }
        public string Label { get; set; }
        public bool EnableTooltip { get; set; }
        public ChartDataMarker DataMarker { get; set; }
        public ChartColorModel ColorModel { get; set; }

        // The data points as the phone shows them.
        internal abstract IEnumerable<string> Points();
    }

    public abstract class XyDataSeries : ChartSeries
    {
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }

        internal override IEnumerable<string> Points()
        {
            if (ItemsSource == null) yield break;
            foreach (var item in ItemsSource)
                yield return PhoneShow.Text(PhoneShow.Read(item, XBindingPath)) + ": " +
                    PhoneShow.Text(PhoneShow.Read(item, YBindingPath));
        }
    }

    /// <summary>
    /// The only series type in this stub; Syncfusion also has line, bar, pie, area and many more.
    /// </summary>
    public class ColumnSeries : XyDataSeries
    {
    }

    /// <summary>
    /// Only YValue is defined; Syncfusion's LabelContent also has Percentage.
    /// </summary>
    public enum LabelContent { YValue }

    public class ChartDataMarker : BindableObject
    {
        public bool ShowLabel { get; set; }
        public bool ShowMarker { get; set; }
        public LabelContent LabelContent { get; set; }
        public DataMarkerLabelStyle LabelStyle { get; set; }
    }

    public class DataMarkerLabelStyle : BindableObject
    {
        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }
    }

    /// <summary>
    /// Custom is the only palette here, so a new ChartColorModel starts on Custom, whereas
    /// Syncfusion's default palette is Metro.
    /// </summary>
    public enum ChartColorPalette { Custom }

    public class ChartColorModel : BindableObject
    {
        public ChartColorPalette Palette { get; set; }
        public ObservableCollection<ChartGradientColor> CustomGradientColors { get; } = new ObservableCollection<ChartGradientColor>();
    }

    public class ChartGradientColor : BindableObject
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public ObservableCollection<ChartGradientStop> GradientStops { get; } = new ObservableCollection<ChartGradientStop>();
    }

    public class ChartGradientStop : BindableObject
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }
}
