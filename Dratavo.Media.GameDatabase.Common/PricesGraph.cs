/*
 * Builds an OxyPlot line chart of prices over dates, with a date axis along the bottom and a
 * numeric axis on the left. The constructor keeps the point list, marker shape and size choice,
 * and GetViewModel builds a new PlotModel from them on each call, so changes to the list made
 * before that call are picked up.
 */
using System.Collections.Generic;

using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;

namespace Dratavo.Media.GameDatabase.Common
{
	public class PricesGraph
	{
		public enum ContentSize
		{
			Normal,
			Large,
		}

		private List<DataPoint> _dataPoints;
		private MarkerType _markerType;
		private ContentSize _contentSize;

		public PricesGraph(List<DataPoint> dataPoints, MarkerType markerType, ContentSize contentSize = ContentSize.Normal)
		{
			_dataPoints = dataPoints;
			_markerType = markerType;
			_contentSize = contentSize;
		}

		/// <summary>
		/// Both axes disable zoom and pan and pad the data range by 10% below and 20% above, so the
		/// line stays off the plot edges. For Large, markers and their white outline double: size 8
		/// and stroke 4 versus 4 and 2.
		/// </summary>
		public PlotModel GetViewModel()
		{
			// Create the backing view model
			var viewModel = new PlotModel
			{
				PlotAreaBorderThickness = new OxyThickness(0),
				PlotAreaBorderColor = OxyColor.FromArgb(0, 0, 0, 0),
			};

			// Large raises the default font to 22, and Normal keeps OxyPlot's default.
			if (_contentSize == ContentSize.Large)
			{
				viewModel.DefaultFontSize = 22;
			}

			// Style the X-Axis
			viewModel.Axes.Add(new DateTimeAxis
			{
				Position = AxisPosition.Bottom,
				StringFormat = "MMM dd",
				IntervalLength = 75,
				MinorIntervalType = DateTimeIntervalType.Days,
				IntervalType = DateTimeIntervalType.Days,
				TickStyle = TickStyle.Outside,
				TicklineColor = OxyColor.FromRgb(226, 230, 232),
				AxislineStyle = LineStyle.Solid,
				AxislineColor = OxyColor.FromRgb(226, 230, 232),
				TextColor = OxyColor.FromRgb(30, 34, 36),
				IsZoomEnabled = false,
				IsPanEnabled = false,
				MinimumPadding = 0.1,
				MaximumPadding = 0.2,
			});

			// Style the Y-Axis.
			viewModel.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Left,
				StringFormat = "n0",
				TickStyle = TickStyle.None,
				AxislineStyle = LineStyle.None,
				MajorGridlineStyle = LineStyle.Dash,
				MajorGridlineColor = OxyColor.FromRgb(226, 230, 232),
				TextColor = OxyColor.FromRgb(30, 34, 36),
				IsZoomEnabled = false,
				IsPanEnabled = false,
				MinimumPadding = 0.1,
				MaximumPadding = 0.2,
			});

			// Add the plot points.
			var lineSeries = new LineSeries
			{
				MarkerType = _markerType,
				MarkerSize = _contentSize == ContentSize.Normal ? 4 : 8,
				MarkerStroke = OxyColors.White,
				MarkerFill = OxyColor.FromRgb(0, 126, 0),
				MarkerStrokeThickness = _contentSize == ContentSize.Normal ? 2 : 4,
				BrokenLineStyle = LineStyle.Solid,
				BrokenLineColor = OxyColor.FromRgb(0, 126, 0),
			};

			lineSeries.Points.AddRange(_dataPoints);
			viewModel.Series.Add(lineSeries);

			return viewModel;
		}
	}
}
