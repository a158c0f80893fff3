// Stand-in for the LiveCharts.Wpf controls (not the real library): PieChart and CartesianChart are
// empty controls that keep their series, axes and legend place; series and axes keep the values
// they are given. Nothing is drawn and DataClick is raised by nothing.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using LiveCharts.Wpf.Charts.Base;

namespace LiveCharts.Wpf
{
    public delegate void DataClickHandler(object sender, ChartPoint chartPoint);

    public class Series : Control, ISeriesView
    {
        public string Title { get; set; }
        public IChartValues Values { get; set; }
        public bool DataLabels { get; set; }
        public Func<ChartPoint, string> LabelPoint { get; set; }
        public Brush Fill { get; set; }
    }

    public class PieSeries : Series { }

    public class ColumnSeries : Series { }

    public class Separator
    {
        public double Step { get; set; }
        public bool IsEnabled { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Axis : Control
    {
        public IList<string> Labels { get; set; }
        public Func<double, string> LabelFormatter { get; set; }
        public double LabelsRotation { get; set; }
        public double MinValue { get; set; } = double.NaN;
        public double MaxValue { get; set; } = double.NaN;
        public Separator Separator { get; set; } = new Separator();
    }

    public class AxesCollection : List<Axis> { }

    public class PieChart : Chart { }

    public class CartesianChart : Chart
    {
        public AxesCollection AxisX { get; set; } = new AxesCollection();
        public AxesCollection AxisY { get; set; } = new AxesCollection();
    }
}

namespace LiveCharts.Wpf.Charts.Base
{
    public class Chart : UserControl
    {
        public SeriesCollection Series { get; set; } = new SeriesCollection();
        public LegendLocation LegendLocation { get; set; }
        public UserControl DataTooltip { get; set; } = new UserControl();
        public UserControl ChartLegend { get; set; }
        public bool Hoverable { get; set; } = true;

        public event DataClickHandler DataClick;
    }
}
