// Stand-in for Syncfusion SfCircularGauge (Syncfusion.SfGauge.XForms).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfGauge.XForms
{
    public class SfCircularGauge : View
    {
        public SfCircularGauge()
        {
            Headers.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (Header h in e.NewItems) PhoneShow.Adopt(this, null, h);
            };
        }

        public ObservableCollection<Header> Headers { get; } = new ObservableCollection<Header>();
        public ObservableCollection<Scale> Scales { get; } = new ObservableCollection<Scale>();

        // One line per scale: its labels (after LabelCreated) and the value of each pointer; the headers are its children.
        public override IEnumerable<string> PhoneLines()
        {
            foreach (var scale in Scales)
            {
                var line = PhoneHead("SfCircularGauge") + ": scale " + string.Join(" ", scale.Labels());
                foreach (var pointer in scale.Pointers)
                    line += " | needle " + pointer.Value.ToString(CultureInfo.InvariantCulture);
                yield return line;
            }
        }
    }

    public class Header : View
    {
        public string Text { get; set; }
        public Color ForegroundColor { get; set; }
        public double TextSize { get; set; }
        public Point Position { get; set; }

        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("Header") + ": " + Text;
        }
    }

    public class LabelCreatedEventArgs : EventArgs
    {
        public string LabelContent { get; set; }
    }

    public class Scale : BindableObject
    {
        public double StartValue { get; set; }
        public double EndValue { get; set; } = 100;
        public double Interval { get; set; }
        public double StartAngle { get; set; }
        public double SweepAngle { get; set; }
        public double RadiusFactor { get; set; }
        public double RimThickness { get; set; }
        public double LabelOffset { get; set; }
        public TickSettings MajorTickSettings { get; set; } = new TickSettings();
        public TickSettings MinorTickSettings { get; set; } = new TickSettings();
        public ObservableCollection<Pointer> Pointers { get; } = new ObservableCollection<Pointer>();
        public ObservableCollection<Range> Ranges { get; } = new ObservableCollection<Range>();

        public event EventHandler<LabelCreatedEventArgs> LabelCreated;

        string labelsFor;
        List<string> labels;

        // The tick labels from StartValue to EndValue every Interval. They are created (and LabelCreated
        // raised for each, so handlers can relabel them) when the scale is first drawn, and again when
        // its range changes.
        internal IList<string> Labels()
        {
            string key = StartValue + "|" + EndValue + "|" + Interval;
            if (labels != null && labelsFor == key) return labels;
            var values = new List<double> { StartValue };
            if (Interval > 0)
            {
                int count = (int)Math.Floor((EndValue - StartValue) / Interval + 1e-9);
                for (int i = 1; i <= count; i++) values.Add(StartValue + i * Interval);
            }
            else if (EndValue != StartValue) values.Add(EndValue);
            labels = new List<string>();
            foreach (var v in values)
            {
                var args = new LabelCreatedEventArgs { LabelContent = v.ToString(CultureInfo.InvariantCulture) };
                LabelCreated?.Invoke(this, args);
                labels.Add(args.LabelContent);
            }
            labelsFor = key;
            return labels;
        }
    }

    public class TickSettings : BindableObject
    {
        public double Offset { get; set; }
        public double Length { get; set; }
    }

    public class Pointer : BindableObject
    {
        /// <summary>
        /// A plain property in this stub, so it can't take a binding or report a change; in
        /// Syncfusion's gauge Value is a bindable property.
        /// </summary>
        public double Value { get; set; }
    }

    public enum NeedleType { Triangle }

    public class NeedlePointer : Pointer
    {
        public NeedleType Type { get; set; }
        public Color Color { get; set; }
        public Color KnobColor { get; set; }
        public double KnobRadius { get; set; }
        public Color KnobStrokeColor { get; set; }
        public double KnobStrokeWidth { get; set; }
        public double LengthFactor { get; set; }
        public double Thickness { get; set; }
    }

    public class Range : BindableObject
    {
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public Color Color { get; set; }
        public double Thickness { get; set; }
        public double Offset { get; set; }
    }
}
