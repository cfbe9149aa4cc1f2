// Stand-in for DynamicDataDisplay: the plotter, its axes and graphs. Nothing is drawn.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay")]

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// An element of a plotter: an axis, a graph or a cursor.
    /// </summary>
    public class PlotterElement : FrameworkElement
    {
        public ChartPlotter Plotter { get; private set; }

        public void AddToPlotter(ChartPlotter plotter)
        {
            plotter.Children.Add(this);
        }

        public void RemoveFromPlotter()
        {
            if (Plotter != null)
            {
                Plotter.Children.Remove(this);
            }
        }

        internal void Attach(ChartPlotter plotter)
        {
            Plotter = plotter;
        }
    }

    public class ChartPlotter : ContentControl
    {
        public ChartPlotter()
        {
            Children = new ObservableCollection<PlotterElement>();
            Children.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (PlotterElement element in e.NewItems)
                    {
                        element.Attach(this);
                    }
                }
                if (e.OldItems != null)
                {
                    foreach (PlotterElement element in e.OldItems)
                    {
                        element.Attach(null);
                    }
                }
            };
        }

        public ObservableCollection<PlotterElement> Children { get; private set; }
        public GeneralAxis MainHorizontalAxis { get; set; }
        public GeneralAxis MainVerticalAxis { get; set; }
        public Visibility LegendVisibility { get; set; }

        /// <summary>
        /// Does nothing in this stub, whereas in DynamicDataDisplay it fits the visible area to the
        /// bounds of the plotted data.
        /// </summary>
        public void FitToView()
        {
        }
    }

    public class PenDescription
    {
        /// <summary>
        /// The description is dropped here, whereas in DynamicDataDisplay it is the text the legend
        /// shows for the graph.
        /// </summary>
        public PenDescription(string description)
        {
        }
    }

    public class LineGraph : PlotterElement
    {
    }

    public class LineAndMarker<T>
    {
        public LineGraph LineGraph { get; set; }
        public T MarkerGraph { get; set; }
    }

    public static class Plotter2DExtensions
    {
        /// <summary>
        /// Only two empty graphs are added, and the point source, pen, marker and description are
        /// ignored, whereas DynamicDataDisplay hands these to the graphs it creates so that the
        /// data is drawn.
        /// </summary>
        public static LineAndMarker<ElementMarkerPointsGraph> AddLineGraph(this ChartPlotter plotter, IPointDataSource pointSource, Pen linePen, ElementPointMarker marker, PenDescription description)
        {
            var result = new LineAndMarker<ElementMarkerPointsGraph>
            {
                LineGraph = new LineGraph(),
                MarkerGraph = new ElementMarkerPointsGraph()
            };
            plotter.Children.Add(result.LineGraph);
            plotter.Children.Add(result.MarkerGraph);
            return result;
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    public abstract class ElementPointMarker
    {
        public double Size { get; set; }
        public Brush Brush { get; set; }
        public Brush Fill { get; set; }
    }

    /// <summary>
    /// A marker drawn as a shape; its tooltip text comes from the data source's mapping.
    /// </summary>
    public abstract class ShapeElementPointMarker : ElementPointMarker
    {
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.RegisterAttached("ToolTipText", typeof(string), typeof(ShapeElementPointMarker));
    }

    public class CircleElementPointMarker : ShapeElementPointMarker
    {
    }

    public class ElementMarkerPointsGraph : PlotterElement
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public enum AxisPlacement
    {
        Left,
        Right,
        Top,
        Bottom
    }

    public class GeneralAxis : PlotterElement
    {
        public AxisPlacement Placement { get; set; }
        public Brush Foreground { get; set; }
        public bool ShowMinorTicks { get; set; }
    }

    public class NumericAxis : GeneralAxis
    {
        public string LabelStringFormat { get; set; }
        public Func<double, double> ConvertToDouble { get; set; }
        public Func<double, double> ConvertFromDouble { get; set; }

        public void SetConversion(double min, double minValue, double max, double maxValue)
        {
        }
    }

    public class VerticalAxis : NumericAxis
    {
        public VerticalAxis()
        {
            Placement = AxisPlacement.Left;
        }
    }

    /// <summary>
    /// A time axis: a date is plotted as its ticks.
    /// </summary>
    public class HorizontalDateTimeAxis : GeneralAxis
    {
        public HorizontalDateTimeAxis()
        {
            Placement = AxisPlacement.Bottom;
        }

        public double ConvertToDouble(DateTime time)
        {
            return time.Ticks;
        }

        public DateTime ConvertFromDouble(double value)
        {
            return new DateTime((long)value);
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Navigation
{
    public class CursorCoordinateGraph : PlotterElement
    {
        public Func<double, string> XTextMapping { get; set; }
        public bool ShowHorizontalLine { get; set; }
    }
}
