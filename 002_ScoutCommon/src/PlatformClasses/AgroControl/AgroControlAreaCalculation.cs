using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Common.PlatformClasses.Geo;
using Scout.Common.PlatformClasses.Geozones;

namespace Scout.Common.PlatformClasses.AgroControl
{
	/// <summary>
	/// Подсчёт площади геозоны или трека.
	/// </summary>
	public static class AgroControlAreaCalculation
	{
		#region Consts

		// смещение для текущей широты, при движении по которой строятся сегменты площади
		// к северу (к верхней границе области)
		private static readonly double ScanLineDeltaGrad = 0.00001;
		// смещение для текущей широты, при движении по которой строятся сегменты площади
		// в градусах -> в метры (~1.11 м на широте 40)
		private static readonly double ScanLineDeltaMeters = 111319.5 * ScanLineDeltaGrad;
		// точность (количество знаков после запятой) широты сканирующей линии
		private static readonly int ScanLineAccuracyPlacesCount = 5;

		#endregion



		#region Вспомогательные структуры

		private struct AcEdge
		{
			public Location Point1;
			public Location Point2;


			public AcEdge(Location point1, Location point2)
			{
				Point1 = point1;
				Point2 = point2;
			}


			public override string ToString()
			{
				return String.Concat(Point1, "; ", Point2);
			}
		}


		private struct AcEdgePoint
		{
			public Location Point;
			public readonly AcEdge Edge;


			public AcEdgePoint(Location point, AcEdge edge)
			{
				Point = point;
				Edge = edge;
			}
		}


		/// <summary>
		/// Сегмент трека.
		/// </summary>
		private struct AcTrackSegment
		{
			/// <summary>
			/// Начальная точка сегмента трека.
			/// </summary>
			public Location TrackPoint1;

			/// <summary>
			/// Конечная точка сегмента трека.
			/// </summary>
			public Location TrackPoint2;

			/// <summary>
			/// Первая координата полигона сегмента трека.
			/// </summary>
			public Location PolygonPoint1;

			/// <summary>
			/// Вторая координата полигона сегмента трека.
			/// </summary>
			public Location PolygonPoint2;

			/// <summary>
			/// Третья координата полигона сегмента трека.
			/// </summary>
			public Location PolygonPoint3;

			/// <summary>
			/// Четвертая координата полигона сегмента трека.
			/// </summary>
			public Location PolygonPoint4;
		}

		#endregion
	


		#region Публичный интерфейс


		/// <summary>
		/// Подсчитать площадь геозоны.
		/// </summary>
		/// <param name="geozoneDto">Геозона, площадь которой необходимо подсчитать.</param>
		/// <param name="areaSegments">Список сегментов площади геозоны.</param>
		/// <returns>Площадь геозоны, га.</returns>
		public static double? CountGeozoneAreaHa(GeozoneDto geozoneDto, out IList<AcAreaCalculationData> areaSegments)
		{
			// The out value is always set to an empty array first, so callers get a non-null list
			// even when null is returned.
			areaSegments = new AcAreaCalculationData[0];

			if (geozoneDto == null)
			{
				return null;
			}

			double? result = null;

			switch (geozoneDto.Type)
			{
				case GeozoneType.Ellipse:
				case GeozoneType.Poi:
				{
					result = CountEllipseGeozoneAreaHa(geozoneDto.OuterArea, out areaSegments);
				}
					break;


				case GeozoneType.Rectangle:
				{
					result = CountRectangeAreaHa(geozoneDto.OuterArea, out areaSegments);
				}
					break;


				case GeozoneType.Tunnel:
				{
					result = CountTunnelAreaHa(geozoneDto.Locations, geozoneDto.Thickness, out areaSegments);
				}
					break;


				case GeozoneType.Polygon:
				{
					result = CountPolygonAreaHa(geozoneDto.Locations, out areaSegments);
				}
					break;
			}

			// Any other zone type leaves the result null with empty segments.
			return result;
		}

		/// <summary>
		/// Подсчитать площадь прямоугольной геозоны.
		/// </summary>
		/// <param name="outerArea">Границы прямоугольной геозоны.</param>
		/// <param name="areaSegments">Список сегментов площади геозоны.</param>
		/// <returns>Площадь геозоны, га.</returns>
		/// <remarks>
		/// <para>Способ подсчёта площади: http://ru.wikipedia.org/wiki/Декартовы_координаты#.D0.94.D0.B2.D1.83.D0.BC.D0.B5.D1.80.D0.BD.D1.8B.D0.B9_.D1.81.D0.BB.D1.83.D1.87.D0.B0.D0.B9 .</para>
		/// </remarks>
		private static double? CountRectangeAreaHa(Area? outerArea, out IList<AcAreaCalculationData> areaSegments)
		{
			areaSegments = new AcAreaCalculationData[0];

			if (outerArea == null)
			{
				return null;
			}

			// оценочная ширина (в метрах)
			double xDelta = GisHelper.CalcDistance(new Location(outerArea.Value.SouthLatitude, outerArea.Value.WestLongitude), new Location(outerArea.Value.SouthLatitude, outerArea.Value.EastLongitude), 3, 20d) * 1000;
			// оценочная высота (в метрах)
			double yDelta = GisHelper.CalcDistance(new Location(outerArea.Value.SouthLatitude, outerArea.Value.WestLongitude), new Location(outerArea.Value.NorthLatitude, outerArea.Value.WestLongitude), 3, 20d) * 1000;

			double southLat = outerArea.Value.SouthLatitude;
			double northLat = outerArea.Value.NorthLatitude;
			double westLon = outerArea.Value.WestLongitude;
			double eastLon = outerArea.Value.EastLongitude;

			// рёбра прямоугольника
			AcEdge[] edges = new AcEdge[4];
			edges[0] = new AcEdge(new Location(southLat, westLon), new Location(southLat, eastLon)); // нижняя сторона
			edges[1] = new AcEdge(new Location(southLat, eastLon), new Location(northLat, eastLon)); // правая сторона
			edges[2] = new AcEdge(new Location(northLat, eastLon), new Location(northLat, westLon)); // верхняя сторона
			edges[3] = new AcEdge(new Location(northLat, westLon), new Location(southLat, westLon)); // левая сторона

			areaSegments = CalculateAreaSegments(edges, southLat, northLat, westLon, eastLon);

			// The area is the product of the south-edge width and the west-edge height in metres,
			// not the sum of the strips. The segments are built only for later clipping.
			return ConvertAreaSquareMetersToHa(xDelta * yDelta);
		}

		/// <summary>
		/// Подсчитать площадь эллиптической геозоны.
		/// </summary>
		/// <param name="outerArea">Координаты эллиптической геозоны.</param>
		/// <param name="areaSegments">Список сегментов площади геозоны.</param>
		/// <returns>Площадь геозоны, га.</returns>
		private static double? CountEllipseGeozoneAreaHa(Area? outerArea, out IList<AcAreaCalculationData> areaSegments)
		{
			areaSegments = new AcAreaCalculationData[0];

			if (!outerArea.HasValue)
			{
				return null;
			}

			double a = GisHelper.CalcDistance(new Location(outerArea.Value.SouthLatitude, outerArea.Value.WestLongitude), new Location(outerArea.Value.SouthLatitude, outerArea.Value.EastLongitude), 3, 20d) * 1000 / 2;
			double b = GisHelper.CalcDistance(new Location(outerArea.Value.SouthLatitude, outerArea.Value.WestLongitude), new Location(outerArea.Value.NorthLatitude, outerArea.Value.WestLongitude), 3, 20d) * 1000 / 2;

			// ровный квадрат, в который вписана фигура для текущей фигуры
			List<AcAreaCalculationData> tempAreaSegments = new List<AcAreaCalculationData>();
			double y = Math.Round(outerArea.Value.SouthLatitude, ScanLineAccuracyPlacesCount);
			double x0 = (outerArea.Value.EastLongitude + outerArea.Value.WestLongitude) / 2; // центр опорного квадрата
			double y0 = (outerArea.Value.NorthLatitude + outerArea.Value.SouthLatitude) / 2;
			double aGrad = Math.Abs(outerArea.Value.EastLongitude - outerArea.Value.WestLongitude) / 2;
			double bGrad = Math.Abs(outerArea.Value.NorthLatitude - outerArea.Value.SouthLatitude) / 2;
			while (y <= outerArea.Value.NorthLatitude)
			{
				double dy = y - y0;
				double x3 = x0 - (aGrad / bGrad * Math.Sqrt(Math.Max(0, bGrad * bGrad - dy * dy)));
				double x1 = x0 + (aGrad / bGrad * Math.Sqrt(Math.Max(0, bGrad * bGrad - dy * dy)));

				tempAreaSegments.Add(new AcAreaCalculationData(y, new[] { new AcAreaSegment(x3, x1) }));

				y = Math.Round(y + ScanLineDeltaGrad, ScanLineAccuracyPlacesCount);
			}

			areaSegments = tempAreaSegments;

			// The area uses the closed formula π·a·b with semi-axes taken from the bounding box in
			// metres, independent of the strips built above.
			return ConvertAreaSquareMetersToHa(Math.PI * a * b);
		}

		/// <summary>
		/// Подсчитать площадь вытянутой геозоны.
		/// </summary>
		/// <param name="locations">Координаты вытянутой геозоны.</param>
		/// <param name="thickness">Толщина геозоны, м.</param>
		/// <param name="areaSegments">Список сегментов площади геозоны.</param>
		/// <returns>Площадь геозоны, га.</returns>
		/// <remarks>
		/// <para>Получается путём трансформации вытянутой геозоны в полигон и подсчётом площади полигона.</para>
		/// </remarks>
		private static double? CountTunnelAreaHa(Location[] locations, double? thickness, out IList<AcAreaCalculationData> areaSegments)
		{
			areaSegments = new AcAreaCalculationData[0];

			if (locations == null || thickness == null)
			{
				return null;
			}

			double equipmentWidth = thickness.Value;

			IList<AcTrackSegment> trackSegments = GetTrackSegments(locations, equipmentWidth); // кусочки трека из его координат

			IList<Location> tempLocations = GetTrackSegmentLocations(trackSegments); // координаты для полигонов трека

			// The corridor is measured as a polygon built from its centre line offset by half the
			// thickness on each side.
			return CountPolygonAreaHa(tempLocations.ToArray(), out areaSegments); // подсчитаем его площадь
		}

		/// <summary>
		/// Подсчитать площадь геозоны-полигона.
		/// </summary>
		/// <param name="locations">Координаты полигона.</param>
		/// <param name="areaSegments">Список сегментов площади геозоны.</param>
		/// <returns>Площадь геозоны, га.</returns>
		/// <remarks>
		/// <para>Для геозоны-полигона может пересекаетться в одной точке. По этойе причине вычисление должно
		/// идти построчно(по вычислению пересечений прямых, проходящих через каждую широту и ограничивающих ее
		/// геометрическую фигуру) и затем по геометрии вычисляются длины отрезков для каждой широты.</para>
		/// </remarks>
		private static double? CountPolygonAreaHa(Location[] locations, out IList<AcAreaCalculationData> areaSegments)
		{
			areaSegments = new AcAreaCalculationData[0];

			if (locations == null)
			{
				return null;
			}

			// опорный квадрат для полигона
			double southLat = double.MaxValue;
			double northLat = double.MinValue;
			double westLon = double.MaxValue;
			double eastLon = double.MinValue;

			foreach (Location location in locations)
			{
				southLat = Math.Min(southLat, location.Latitude);
				northLat = Math.Max(northLat, location.Latitude);
				westLon = Math.Min(westLon, location.Longitude);
				eastLon = Math.Max(eastLon, location.Longitude);
			}

			IList<AcEdge> edges = ConvertLocationsToEdges(locations); // ребра для его сторон
			areaSegments = CalculateAreaSegments(edges, southLat, northLat, westLon, eastLon);

			return CalculateAreaSegmentsHa(areaSegments);
		}

		/// <summary>
		/// Подсчитать площадь трека.
		/// </summary>
		/// <param name="acSensorPeriods">Набор датчиковых периодов трека.</param>
		/// <param name="equipmentWidth">Ширина захвата.</param>
		/// <param name="geozoneAreaCalculationData">Сегменты площади геозоны, где было вычислено пересечение.</param>
		/// <param name="areaSegments">Список сегментов площади трека.</param>
		/// <returns>Площадь трека, га.</returns>
		/// <remarks>
		/// <para>Для одного трека может быть несколько датчиковых периодов; с другой стороны в одни и те же периоды один и тот же механизм может доставлять GPS информацию с разными часами и минутами,
		/// поэтому желательно там, где это возможно подсчёт площадей вести не по треку, а по периодам, из которых он формируется.</para>
		/// </remarks>
		public static double? CountTrackAreaHa(IList<AcSensorPeriod> acSensorPeriods, double? equipmentWidth, IList<AcAreaCalculationData> geozoneAreaCalculationData, out IList<AcAreaCalculationData> areaSegments)
		{
			areaSegments = new AcAreaCalculationData[0];

			if (acSensorPeriods == null)
			{
				return null;
			}

			// Each sensor period becomes its own closed outline. All edges are then scanned
			// together, so overlapping periods are resolved by the winding count.
			List<IList<Location>> areaCoordinates = new List<IList<Location>>(acSensorPeriods.Count);

			foreach (AcSensorPeriod acSensorPeriod in acSensorPeriods)
			{
				IList<AcTrackSegment> trackSegments = GetTrackSegments(acSensorPeriod.NavigationPoints, equipmentWidth); // кусочки трека из его координат

				IList<Location> tempLocations = GetTrackSegmentLocations(trackSegments); // координаты для полигонов трека

				areaCoordinates.Add(tempLocations);
			}

			// The list is empty only when no sensor periods were given.
			if (areaCoordinates.Count == 0)
			{
				return null;
			}
			
			double southLat = double.MaxValue;
			double northLat = double.MinValue;
			double westLon = double.MaxValue;
			double eastLon = double.MinValue;

			foreach (IList<Location> tempLocations in areaCoordinates)
			{
				// Periods that yield no points are skipped so they don't affect the bounding box.
				if (tempLocations == null || tempLocations.Count == 0)
				{
					continue;
				}

				foreach (Location location in tempLocations)
				{
					southLat = Math.Min(southLat, location.Latitude);
					northLat = Math.Max(northLat, location.Latitude);
					westLon = Math.Min(westLon, location.Longitude);
					eastLon = Math.Max(eastLon, location.Longitude);
				}
			}

			List<AcEdge> edges = new List<AcEdge>();

			foreach (IList<Location> tempLocations in areaCoordinates)
			{
				if (tempLocations == null)
				{
					continue;
				}

				IList<AcEdge> tempEdges = ConvertLocationsToEdges(tempLocations); // ребра для множества точек сегментов трека

				if (tempEdges != null)
				{
					edges.AddRange(tempEdges);
				}
			}

			areaSegments = CalculateAreaSegments(edges, southLat, northLat, westLon, eastLon);
			// Track strips are clipped to the zone's strips only when geozone data is given. With
			// null, the whole covered area is counted.
			areaSegments = IntersectAreaSegments(areaSegments, geozoneAreaCalculationData);

			return CalculateAreaSegmentsHa(areaSegments);
		}
	

		/// <summary>
		/// Пересечь сегменты площади трека с сегментами площади геозоны.
		/// </summary>
		/// <param name="trackAreaSegments">Сегменты площади трека.</param>
		/// <param name="geozoneAreaSegments">Сегменты площади геозоны.</param>
		/// <returns>Сегменты площади трека, вошедшие в площадь геозоны.</returns>
		private static IList<AcAreaCalculationData> IntersectAreaSegments(IList<AcAreaCalculationData> trackAreaSegments, IList<AcAreaCalculationData> geozoneAreaSegments)
		{
			if (trackAreaSegments == null || geozoneAreaSegments == null)
			{
				// Without zone data the track rows pass through unchanged.
				return trackAreaSegments;
			}

			int s1Index = 0;
			int s2Index = 0;
			List<AcAreaCalculationData> result = new List<AcAreaCalculationData>(trackAreaSegments.Count);

			// обход будет идти по геозонам, а не по сегментам сенсорного периода
			while (s2Index < geozoneAreaSegments.Count)
			{
				AcAreaCalculationData s2 = geozoneAreaSegments[s2Index];

				// If the track rows run out first, the remaining geozone rows cannot match
				// anything.
				if (s1Index > trackAreaSegments.Count - 1)
				{
					break;
				}

				AcAreaCalculationData s1 = trackAreaSegments[s1Index];

				// This is a merge walk over two latitude-sorted lists. Rows of the track that have
				// no geozone row at the same latitude are dropped, so only strips inside the zone
				// survive.
				if (Math.Abs(s2.BaseLatitude - s1.BaseLatitude) < double.Epsilon)
				{
					AcAreaSegment[] tempAcAreaSegments = IntersectSegments(s1.Segments, s2.Segments);
					result.Add(new AcAreaCalculationData(s2.BaseLatitude, tempAcAreaSegments));

					s1Index++;
					s2Index++;
				}
				else if (s2.BaseLatitude < s1.BaseLatitude)
				{
					s2Index++;
				}
				else if (s2.BaseLatitude > s1.BaseLatitude)
				{
					s1Index++;
				}
			}

			return result;
		}

		/// <summary>
		/// Пересечь сегменты площади у геозоны и у сенсорного периода на одной широте.
		/// </summary>
		/// <param name="trackSegments">Сегменты площади сенсорного перода.</param>
		/// <param name="geozoneSegments">Сегменты площади геозоны.</param>
		/// <returns>Сегменты площади сенсорного периода, входящие в площадь геозоны; или null, если нет пересечений.</returns>
		private static AcAreaSegment[] IntersectSegments(AcAreaSegment[] trackSegments, AcAreaSegment[] geozoneSegments)
		{
			if (trackSegments == null || geozoneSegments == null)
			{
				return null;
			}

			// новые уменьшенные сегменты
			List<AcAreaSegment> resultSegments = new List<AcAreaSegment>();

			foreach (AcAreaSegment geozoneSegment in geozoneSegments)
			{
				double geozSX1 = geozoneSegment.BeginLongitude;
				double geozSX2 = geozoneSegment.EndLongitude;
				int trackSegmentLastIndex = 0;
				
				for (int j = trackSegmentLastIndex; j < trackSegments.Length; j++)
				{
					AcAreaSegment trackSegment = trackSegments[j];

					double trackSX1 = trackSegment.BeginLongitude;
					double trackSX2 = trackSegment.EndLongitude;

					// если сегменты геозоны все пройдены, то нет смысла и дальше обрабатывать сегменты сенсорного периода для данной широты
					if (trackSX1 >= geozSX2)
					{
						break;
					}

					// возможные случаи построения отрезка пересечения
					if (trackSX1 < geozSX1 && trackSX2 > geozSX1 && trackSX2 <= geozSX2)
					{
						resultSegments.Add(new AcAreaSegment(geozSX1, trackSX2));
					}
					else if (trackSX1 >= geozSX1 && trackSX2 <= geozSX2)
					{
						resultSegments.Add(new AcAreaSegment(trackSX1, trackSX2));
					}
					else if (trackSX1 >= geozSX1 && trackSX1 < geozSX2 && trackSX2 > geozSX2)
					{
						resultSegments.Add(new AcAreaSegment(trackSX1, geozSX2));
					}
					else if (trackSX1 < geozSX1 && trackSX2 > geozSX2)
					{
						resultSegments.Add(new AcAreaSegment(geozSX1, geozSX2));
					}
				}
			}

			return resultSegments.ToArray();
		}

		/// <summary>
		/// Оагрегировать сегменты площадей.
		/// </summary>
		/// <param name="oldAreaSegments">Старые сегменты площади.</param>
		/// <param name="newAreaSegments">Новые сегменты площади.</param>
		/// <returns>Агрегированные сегменты площади.</returns>
		/// <remarks>
		/// <para>CalculateAreaSegments(только для координат одного трека) → AggregateAreaSegments(для двух и более рассчитанных) → IntersectAreaSegments(для сегментов группы и геозоны, в котором он укладывается).</para>
		/// </remarks>
		public static IList<AcAreaCalculationData> AggregateAreaSegments(IList<AcAreaCalculationData> oldAreaSegments, IList<AcAreaCalculationData> newAreaSegments)
		{
			// A null on either side returns null, not the other list.
			if (oldAreaSegments == null || newAreaSegments == null)
			{
				return null;
			}

			IList<AcAreaCalculationData> bigSegments = oldAreaSegments.Count > newAreaSegments.Count ? oldAreaSegments : newAreaSegments;
			IList<AcAreaCalculationData> smallSegments = oldAreaSegments.Count > newAreaSegments.Count ? newAreaSegments : oldAreaSegments;

			int j = 0;
			int i = 0;
			List<AcAreaCalculationData> result = new List<AcAreaCalculationData>(bigSegments.Count + smallSegments.Count);

			while (i < bigSegments.Count || j < smallSegments.Count)
			{
				if (i > bigSegments.Count - 1)
				{
					result.Add(smallSegments[j]);
					j++;
					continue;
				}

				AcAreaCalculationData s1 = bigSegments[i];

				// Once the shorter list is used up, the rest of the longer list is copied
				// unchanged.
				if (j > smallSegments.Count - 1)
				{
					result.Add(s1);
					i++;
					continue;
				}

				AcAreaCalculationData s2 = smallSegments[j];

				// Both lists must be ordered by increasing BaseLatitude, as CalculateAreaSegments
				// produces them. Exact latitude matching relies on every latitude being rounded to
				// the same 5-place grid.
				if (Math.Abs(s1.BaseLatitude - s2.BaseLatitude) < double.Epsilon)
				{
					AcAreaSegment[] tempAcAreaSegments = AggregateSegments(s1.Segments, s2.Segments);
					result.Add(new AcAreaCalculationData(s1.BaseLatitude, tempAcAreaSegments));

					i++;
					j++;
				}
				else if (s1.BaseLatitude < s2.BaseLatitude)
				{
					result.Add(s1);
					i++;
				}
				else if (s1.BaseLatitude > s2.BaseLatitude)
				{
					// Only the shorter list has this latitude, so its row is taken as it is.
					result.Add(s2);
					j++;
				}
			}

			return result;
		}

		/// <summary>
		/// Агрегировать 2 множества сегментов площади.
		/// </summary>
		/// <param name="oldSegments">Старые сегменты.</param>
		/// <param name="newSegments">Новые сегменты.</param>
		/// <returns>Агрегированные сегменты площади.</returns>
		/// <remarks>
		/// <para>Зная начало и конец сегментов, можно вычислить площадь, охваченную координатами треков.</para>
		/// </remarks>
		private static AcAreaSegment[] AggregateSegments(IList<AcAreaSegment> oldSegments, IList<AcAreaSegment> newSegments)
		{
			List<AcAreaSegment> tempSegments = new List<AcAreaSegment>(oldSegments.Count + newSegments.Count);

			tempSegments.AddRange(oldSegments);
			tempSegments.AddRange(newSegments);

			// Intervals must be sorted by start for the single-pass stack merge to work.
			// Overlapping or touching intervals then always meet the current top.
			tempSegments = tempSegments.OrderBy(segment => segment.BeginLongitude).ToList();

			if (tempSegments.Count == 0)
			{
				return new AcAreaSegment[0];
			}

			Stack<AcAreaSegment> resultSegments = new Stack<AcAreaSegment>(tempSegments.Count);
			resultSegments.Push(tempSegments[0]);

			// The first element is also visited here. Its end equals the top's end, so neither
			// branch applies and it is not added twice.
			foreach (AcAreaSegment tempSegment in tempSegments)
			{
				AcAreaSegment topResultSegment = resultSegments.Peek();

				// Only a strict gap opens a new interval. Segments that share an endpoint are
				// merged.
				if (topResultSegment.EndLongitude < tempSegment.BeginLongitude)
				{
					resultSegments.Push(tempSegment);
				}
				else if (topResultSegment.EndLongitude < tempSegment.EndLongitude)
				{
					topResultSegment = new AcAreaSegment(topResultSegment.BeginLongitude, tempSegment.EndLongitude);
					// The top interval overlaps the new one and ends earlier, so it is replaced by
					// their union. Starts are sorted, so the top's begin is already the smaller of
					// the two.
					resultSegments.Pop();

					resultSegments.Push(topResultSegment);
				}
			}

			return resultSegments.ToArray();
		}

		/// <summary>
		/// Подсчитать площадь сегментов.
		/// </summary>
		/// <param name="areaSegments">Сегменты площади.</param>
		/// <returns>Площадь сегментов, Га.</returns>
		/// <remarks>
		/// <para>Зная длину одного отрезка широты, можно вычислить площадь, охваченную координатами треков.</para>
		/// </remarks>
		public static double? CalculateAreaSegmentsHa(IList<AcAreaCalculationData> areaSegments)
		{
			// A null list gives a null area. An empty list gives 0 ha.
			if (areaSegments == null)
			{
				return null;
			}

			double result = 0;

			foreach (AcAreaCalculationData areaCalculationData in areaSegments)
			{
				if (areaCalculationData.Segments == null)
				{
					continue;
				}

				foreach (AcAreaSegment segment in areaCalculationData.Segments)
				{
					if (segment == null)
					{
						continue;
					}

					// Each strip's area is its east–west length in metres times the strip height.
					// A 100 m stretch gives about 100 × 1.113 = 111.3 m².
					double longitude = GisHelper.CalcDistance(new Location(areaCalculationData.BaseLatitude, segment.BeginLongitude), new Location(areaCalculationData.BaseLatitude, segment.EndLongitude), 3, 20d) * 1000;
					double tempResult = longitude * ScanLineDeltaMeters;

					result += tempResult;
				}
			}

			return ConvertAreaSquareMetersToHa(result);
		}

		/// <summary>
		/// Сконвертировать метры-квадратные в гектары.
		/// </summary>
		/// <param name="areaSquareMeters">Метры-квадратные.</param>
		/// <returns>Гектары.</returns>
		public static double ConvertAreaSquareMetersToHa(double areaSquareMeters)
		{
			// One hectare is 10,000 m², so 25,000 m² gives 2.5 ha.
			return areaSquareMeters * 0.0001;
		}

		/// <summary>
		/// Подсчитать набор сегментов площади.
		/// </summary>
		/// <param name="edges">Ребра.</param>
		/// <param name="minScanLineLatitude">Минимальная широта текущей линии сканирования.</param>
		/// <param name="maxScanLineLatitude">Максимальная широта текущей линии сканирования.</param>
		/// <param name="minLongitude">Минимальная долгота просматриваемой области.</param>
		/// <param name="maxLongitude">Максимальная долгота просматриваемой области.</param>
		/// <returns>Набор сегментов площади.</returns>
		private static IList<AcAreaCalculationData> CalculateAreaSegments(IList<AcEdge> edges, double minScanLineLatitude, double maxScanLineLatitude, double minLongitude, double maxLongitude)
		{
			List<AcAreaCalculationData> areaSegments = new List<AcAreaCalculationData>();

			// The start latitude is rounded to 5 places and each step is re-rounded. This keeps
			// every scan line on the same 0.00001° grid for zones and tracks, so their rows can be
			// matched by exact latitude instead of drifting apart through accumulated
			// floating-point error.
			double baseScanLineLatitude = Math.Round(minScanLineLatitude, ScanLineAccuracyPlacesCount);
			Location scanLineLocation1 = new Location(baseScanLineLatitude, minLongitude - ScanLineDeltaGrad);
			Location scanLineLocation2 = new Location(baseScanLineLatitude, maxLongitude + ScanLineDeltaGrad);
			// The loop runs once per 0.00001° from south to north. A span of 0.01° gives about
			// 1000 scan lines, each checked against every edge.
			while (baseScanLineLatitude <= maxScanLineLatitude)
			{
				IList<AcAreaSegment> tempSegments = ScanLineCicle(edges, baseScanLineLatitude, scanLineLocation1, scanLineLocation2);

				// Latitudes with no covered stretch are left out, so row counts differ between
				// shapes even over the same span.
				if (tempSegments != null && tempSegments.Count > 0)
				{
					areaSegments.Add(new AcAreaCalculationData(baseScanLineLatitude, tempSegments.ToArray()));
				}

				baseScanLineLatitude = Math.Round(baseScanLineLatitude + ScanLineDeltaGrad, ScanLineAccuracyPlacesCount);
				scanLineLocation1 = new Location(baseScanLineLatitude, minLongitude - ScanLineDeltaGrad);
				scanLineLocation2 = new Location(baseScanLineLatitude, maxLongitude + ScanLineDeltaGrad);
			}

			return areaSegments;
		}

		/// <summary>
		/// Провести сканирующую линию по области.
		/// </summary>
		/// <param name="edges">Все ребра данной области.</param>
		/// <param name="scanLineBaseLatitude">Базовая широта сканирующей линии.</param>
		/// <param name="scanLinePoint1">Первая точка сканирующей линии.</param>
		/// <param name="scanLinePoint2">Вторая точка сканирующей линии.</param>
		/// <returns>Сегменты площади.</returns>
		private static IList<AcAreaSegment> ScanLineCicle(IList<AcEdge> edges, double scanLineBaseLatitude, Location scanLinePoint1, Location scanLinePoint2)
		{
			List<AcAreaSegment> areaSegments = new List<AcAreaSegment>(); // множество сегментов площади для текущей широты
			List<AcEdgePoint> geoVectorsIntersections = new List<AcEdgePoint>(edges.Count); // кэш пересечений сканирующей линии с рёбрами

			foreach (AcEdge edge in edges)
			{
				// An edge counts only when it strictly starts below the scan latitude and reaches
				// it or goes above, in either direction. This half-open rule keeps a vertex lying
				// exactly on the scan line from being counted twice by both edges that meet there.
				// Horizontal edges never qualify.
				if (!((edge.Point1.Latitude < scanLineBaseLatitude && edge.Point2.Latitude >= scanLineBaseLatitude) || (edge.Point2.Latitude < scanLineBaseLatitude && edge.Point1.Latitude >= scanLineBaseLatitude)))
				{
					continue;
				}

				Location? interval = GetGeoVectorsIntersection(edge.Point1, edge.Point2, scanLinePoint1, scanLinePoint2);

				if (interval != null)
				{
					geoVectorsIntersections.Add(new AcEdgePoint(interval.Value, edge));
				}
			}

			// set-up intervals
			geoVectorsIntersections = geoVectorsIntersections.OrderBy(x => x.Point.Longitude).ToList();

			AcAreaSegment lastSegment = null;

			// Each pair of neighbouring crossings bounds one candidate stretch. Its midpoint is
			// tested against every edge crossed west of it, and the stretch is kept only when the
			// signed count is non-zero. With crossings at 1, 2, 3 and 4, the stretch 2..3 lies
			// between two boundaries, so its edges cancel and it drops out as a hole or a gap.
			for (int k = 1; k < geoVectorsIntersections.Count; k++)
			{
				Location leftPoint = geoVectorsIntersections[k - 1].Point;
				Location rightPoint = geoVectorsIntersections[k].Point;
				// This is the midpoint longitude, left + (right - left) / 2. For 10.2 and 10.6 it
				// gives 10.4.
				double halfLength = (rightPoint.Longitude - leftPoint.Longitude) / 2 + leftPoint.Longitude;
				Location middlePoint = new Location(scanLineBaseLatitude, halfLength);
				List<AcEdge> checkedEdges = new List<AcEdge>(geoVectorsIntersections.Count);

				foreach (AcEdgePoint edgePoint in geoVectorsIntersections)
				{
					if (edgePoint.Point.Longitude < middlePoint.Longitude)
					{
						checkedEdges.Add(edgePoint.Edge);
					}
				}

				int cut = 0;

				foreach (AcEdge edge in checkedEdges)
				{
					// если ни один ребро не пересечёт вектор, которая проходит через центр отрезка между двумя дырками,
					// значит, точка этого отрезка находится в дырке и нужно игнорировать этот отдельный отрезок.

					if (IsGeoVectorRightTurn(middlePoint, edge.Point1, edge.Point2))
					{
						cut--;
					}
					else
					{
						cut++;
					}
				}

				// offset value - внешняя точка
				if (cut != 0)
				{
					AcAreaSegment currentSegment = new AcAreaSegment(leftPoint.Longitude, rightPoint.Longitude);

					if (lastSegment != null)
					{
						// Kept stretches that touch end to start are joined into one segment, so a
						// run of stretches that are all inside is reported as a single interval.
						if (Math.Abs(lastSegment.EndLongitude - currentSegment.BeginLongitude) < double.Epsilon)
						{
							lastSegment = new AcAreaSegment(lastSegment.BeginLongitude, currentSegment.EndLongitude);
						}
						else
						{
							areaSegments.Add(lastSegment);
							lastSegment = currentSegment;
						}
					}
					else
					{
						lastSegment = currentSegment;
					}
				}
			}

			if (lastSegment != null)
			{
				areaSegments.Add(lastSegment);
			}

			return areaSegments;
		}

		/// <summary>
		/// Определить поворот векторного произведения.
		/// </summary>
		/// <param name="p1">Первая точка первого вектора.</param>
		/// <param name="p2">Вторая точка первого вектора.</param>
		/// <param name="p3">Вторая точка второго вектора.</param>
		/// <remarks>
		/// <para>Для второй точки второго вектора лево(false) - это +, право(true) - это -.</para>
		/// </remarks>
		private static bool IsGeoVectorRightTurn(Location p1, Location p2, Location p3)
		{
			// The sign is the cross product of p1→p2 and p3→p2 in (longitude, latitude) space.
			// Zero counts as a right turn, so a point lying exactly on an edge's line adds -1 to
			// the winding sum.
			double result = ((p2.Longitude - p1.Longitude) * (p2.Latitude - p3.Latitude) - (p2.Latitude - p1.Latitude) * (p2.Longitude - p3.Longitude));

			return result >= 0;
		}

		/// <summary>
		/// Получить пересечение двух векторов.
		/// </summary>
		/// <param name="start1">Начальная точка первого вектора.</param>
		/// <param name="end1">Конечная точка первого вектора.</param>
		/// <param name="start2">Начальная точка второго вектора.</param>
		/// <param name="end2">Конечная точка второго вектора.</param>
		/// <returns>Пересечение двух векторов, если они пересекаются, иначе null.</returns>
		/// <remarks>
		/// <para>В функции допускается и, как будет показано ниже - играет важную роль, то, что входные прямые уже и есть векторы, по которым движемся.
		/// В контексте окружающего графа обратить внимание на то, что пересечений с каждой широтой может быть несколько,
		/// по этому такую ситуацию нужно обработать.</para>
		/// </remarks>
		private static Location? GetGeoVectorsIntersection(Location start1, Location end1, Location start2, Location end2)
		{
			// Location is used here only as a (latitude, longitude) difference pair, not as a real
			// position.
			Location d1 = new Location(end1.Latitude - start1.Latitude, end1.Longitude - start1.Longitude);
			Location d2 = new Location(end2.Latitude - start2.Latitude, end2.Longitude - start2.Longitude);

			// считаем коэффиценты уравнения

			// подсчитаем c:
			double c1 = -d1.Latitude;
			double d1Longitude = d1.Longitude;
			double c1Y = start1.Longitude;
			double c1X = start1.Latitude;
			double cc1 = -(c1 * c1Y + d1Longitude * c1X);

			// подсчитаем d:
			double c2 = -d2.Latitude;
			double d2Longitude = d2.Longitude;
			double d2Y = start2.Longitude;
			double d2X = start2.Latitude;
			double cc2 = -(c2 * d2Y + d2Longitude * d2X);

			#region Подсчитаем функцию, проходящюю через точки: (областей поиска)

			double y11 = c2 * start1.Longitude + d2Longitude * start1.Latitude + cc2;
			double y12 = c2 * end1.Longitude + d2Longitude * end1.Latitude + cc2;

			double y21 = c1 * start2.Longitude + d1Longitude * start2.Latitude + cc1;
			double y22 = c1 * end2.Longitude + d1Longitude * end2.Latitude + cc1;

			#endregion

			#region Проверим принадлежность точек обеим областям

			// Both segments must strictly straddle each other's line. A product that is zero or
			// positive means an endpoint touches the line or both ends lie on one side, so
			// touching and collinear cases return null.
			if (y11 * y12 >= 0 || y21 * y22 >= 0)
			{
				return null;
			}

			#endregion

			// ищем точку - направляющую вектор-точку пересечения - имеет формулу:
			double direction = y11 / (y11 - y12);

			// подставим, в результате нахождения получим координаты точки пересечения:

			return new Location(start1.Latitude + direction * d1.Latitude, start1.Longitude + direction * d1.Longitude);
		}

		/// <summary>
		/// Сконвертировать координаты в ребра.
		/// </summary>
		/// <param name="points">Координаты.</param>
		/// <returns>Ребра.</returns>
		private static IList<AcEdge> ConvertLocationsToEdges(IList<Location> points)
		{
			// Fewer than two points cannot form an edge, so null is returned. Callers must skip
			// that result.
			if (points == null || points.Count < 2)
			{
				return null;
			}

			List<AcEdge> result = new List<AcEdge>(points.Count);

			for (int i = 1; i < points.Count; i++)
			{
				Location point1 = points[i - 1];
				Location point2 = points[i];

				result.Add(new AcEdge(point1, point2));
			}

			// A closing edge from the last point back to the first is always added, so callers
			// pass open point lists.
			result.Add(new AcEdge(points[points.Count - 1], points[0]));

			return result;
		}

		/// <summary>
		/// Получить сегменты координат трека.
		/// </summary>
		/// <param name="locations">Координаты трека с сенсорным периодом.</param>
		/// <param name="equipmentWidth">Ширина захвата.</param>
		/// <returns>Сегменты координат трека.</returns>
		private static IList<AcTrackSegment> GetTrackSegments(IList<Location> locations, double? equipmentWidth)
		{
			if (locations == null || locations.Count < 2)
			{
				// если нет хотябы одной пары - значит трек невозможно построить
				return new AcTrackSegment[0];
			}

			IList<Location> checkedLocations = locations;
			// A missing width is treated as zero, which gives strips with no area.
			double localEquipmentWidth = equipmentWidth ?? 0.0;
			List<AcTrackSegment> trackParts = new List<AcTrackSegment>(locations.Count - 1);
			double halfEquipmentWidth = localEquipmentWidth / 2; // ширина захвата/2

			for (int i = 1; i < checkedLocations.Count; i++)
			{
				Location p1 = checkedLocations[i - 1];
				Location p2 = checkedLocations[i];

				// The perpendicular is computed separately for each end because the longitude
				// correction depends on that end's latitude.
				Location normal1 = CalcTrackNormale(p1, p2, p1.Latitude, halfEquipmentWidth);
				Location normal2 = CalcTrackNormale(p1, p2, p2.Latitude, halfEquipmentWidth);

				// Left and right edges are offset in opposite directions by half the working
				// width. A 6 m implement gives 3 m on each side.
				Location leftPole1 = new Location(p1.Latitude + normal1.Latitude, p1.Longitude - normal1.Longitude);
				Location leftPole2 = new Location(p2.Latitude + normal2.Latitude, p2.Longitude - normal2.Longitude);
				
				Location rightPole1 = new Location(p1.Latitude - normal1.Latitude, p1.Longitude + normal1.Longitude);
				Location rightPole2 = new Location(p2.Latitude - normal2.Latitude, p2.Longitude + normal2.Longitude);

				AcTrackSegment trackSegment = new AcTrackSegment
				{
					TrackPoint1 = p1,
					TrackPoint2 = p2,
					PolygonPoint1 = leftPole1,
					PolygonPoint2 = leftPole2,
					PolygonPoint3 = rightPole1,
					PolygonPoint4 = rightPole2
				};

				trackParts.Add(trackSegment);
			}

			return trackParts;
		}

		/// <summary>
		/// Вычислить нормаль для охвата захвата с одной из сторон.
		/// </summary>
		/// <param name="point1">Одна точка.</param>
		/// <param name="point2">Другая точка.</param>
		/// <param name="baseLatitudeInDegrees">Базовая широта точки.</param>
		/// <param name="normaleLengthInMeters">Нормаль нужной длины.</param>
		/// <returns>Координаты конечной точки нормали.</returns>
		private static Location CalcTrackNormale(Location point1, Location point2, double baseLatitudeInDegrees, double normaleLengthInMeters)
		{
			double vectorLengthKm = GisHelper.CalcDistance(point1, point2, 3, 20d) * 1000;

			// Two identical consecutive points give no direction, so a zero offset is returned and
			// the strip collapses to the track line at that point.
			if (Math.Abs(vectorLengthKm) < double.Epsilon)
			{
				return new Location();
			}

			// расстояние в градусах - град/км
			double coefficient = normaleLengthInMeters / vectorLengthKm;

			// поправочный коэффициент на параллель
			double parallelCorrectingFactor = Math.Cos(baseLatitudeInDegrees * Math.PI / 180);

			// смещение долготы
			double deltaY = (point2.Latitude - point1.Latitude) * coefficient;

			// смещение широты
			double deltaX = (point2.Longitude - point1.Longitude) * coefficient;

			// convert grad to km and возвратим значения:
			return new Location(deltaX * parallelCorrectingFactor, deltaY / parallelCorrectingFactor);
		}

		/// <summary>
		/// Получить кординаты для построения сегментов трека.
		/// </summary>
		/// <param name="trackSegments">Сегменты трека.</param>
		/// <returns>Координаты для построения полигонов сегментов трека.</returns>
		private static IList<Location> GetTrackSegmentLocations(IList<AcTrackSegment> trackSegments)
		{
			List<Location> firstPolygonLocations = new List<Location>(trackSegments.Count * 2);
			List<Location> secondPolygonLocations = new List<Location>(trackSegments.Count * 2);

			foreach (AcTrackSegment trackSegment in trackSegments)
			{
				var leftPole1 = trackSegment.PolygonPoint1;
				var leftPole2 = trackSegment.PolygonPoint2;
				var rightPole1 = trackSegment.PolygonPoint3;
				var rightPole2 = trackSegment.PolygonPoint4;

				firstPolygonLocations.Add(leftPole1);
				firstPolygonLocations.Add(leftPole2);
				secondPolygonLocations.Add(rightPole1);
				secondPolygonLocations.Add(rightPole2);
			}

			// The right-side points are reversed so that the combined ring runs out along the left
			// side and back along the right, forming one closed outline.
			secondPolygonLocations.Reverse();

			List<Location> result = new List<Location>(firstPolygonLocations.Count + secondPolygonLocations.Count);

			result.AddRange(firstPolygonLocations);
			result.AddRange(secondPolygonLocations);

			return result;
		}

		#endregion
	}
}
