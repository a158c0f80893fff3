// Stand-in for the LiveCharts core types (not the real library): value lists, the series
// collection and the clicked point, kept as plain data; nothing is computed or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public enum LegendLocation { None, Top, Bottom, Left, Right }

    public interface IChartValues : IList { }

    public class ChartValues<T> : List<T>, IChartValues { }

    public interface ISeriesView
    {
        string Title { get; }
        IChartValues Values { get; set; }
    }

    public class SeriesCollection : ObservableCollection<ISeriesView> { }

    public class ChartPoint
    {
        public int Key { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Participation { get; set; }
        public ISeriesView SeriesView { get; set; }
    }
}

namespace LiveCharts.Defaults
{
    public class ObservableValue
    {
        public ObservableValue() { }
        public ObservableValue(double value) { Value = value; }
        public double Value { get; set; }
    }
}
