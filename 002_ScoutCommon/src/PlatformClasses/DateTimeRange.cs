/*
 * Immutable begin/end pair with value equality, containment and intersection tests, and clipping
 * of one range to another. Duration never goes negative. TryGetCrossRange and IsIntersect both
 * build on Contains, which includes both endpoints, so a range that only touches another at a
 * boundary still counts as overlapping.
 */
using System;

namespace Scout.Common.PlatformClasses
{
    public struct DateTimeRange
    {
        private readonly DateTime _begin;
        private readonly DateTime _end;

        public DateTime Begin { get { return _begin; } }
        public DateTime End { get { return _end; } }

        // Duration is always positive value!!
        public TimeSpan Duration
        {
            get
            {
                var end = _end;

                // When end comes before begin, end is moved forward by the gap rounded up to whole
                // hours. Example: begin 10:00 and end 08:30 give a 1.5 h gap, which rounds up to 2
                // h, so end becomes 10:30 and the duration is 30 minutes. The inner check then
                // keeps the result from dropping below zero.
                if (end < _begin)
                {
                    var hoursShift = Math.Ceiling((_begin - end).TotalHours);
                    end = end.AddHours(hoursShift);

                    if (end < _begin)
                        end = _begin;
                }

                return end - _begin;
            }
        }

        public DateTimeRange(DateTime begin, DateTime end)
        {
            _begin = begin;
            _end = end;
        }

        /// <summary>
        /// Returns false with a null result when the ranges do not meet; otherwise it returns their
        /// overlap. Example: this 10:00–12:00 with range 09:00–11:00 gives 10:00–11:00. A range
        /// that covers this one on both sides falls through to the last case and yields this range
        /// itself.
        /// </summary>
        public bool TryGetCrossRange(DateTimeRange range, out DateTimeRange? crossRange)
        {
            crossRange = null;
            if (!IsIntersect(range))
                return false;

            if (range.Begin >= Begin && range.End <= End)
            {
                crossRange = range;
                return true;
            }

            if (range.Begin < Begin && range.End <= End)
            {
                crossRange = new DateTimeRange(Begin, range.End);
                return true;
            }

            if (range.Begin >= Begin && range.End > End)
            {
                crossRange = new DateTimeRange(range.Begin, End);
                return true;
            }

            crossRange = this;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is DateTimeRange && Equals((DateTimeRange) obj);
        }

        public bool Equals(DateTimeRange other)
        {
            return _begin.Equals(other._begin) && _end.Equals(other._end);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (_begin.GetHashCode()*397) ^ _end.GetHashCode();
            }
        }

        public static bool operator ==(DateTimeRange left, DateTimeRange right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DateTimeRange left, DateTimeRange right)
        {
            return !left.Equals(right);
        }

        public bool Contains(DateTime dateTimePoint)
        {
            return Begin <= dateTimePoint && End >= dateTimePoint;
        }

        public bool Contains(DateTimeRange range)
        {
            return Contains(range.Begin) && Contains(range.End);
        }

        public bool IsIntersect(DateTimeRange range)
        {
            // Both directions are tested so that a range lying wholly inside the other, with
            // neither endpoint of the outer one inside it, still counts as intersecting.
            return Contains(range.Begin) || Contains(range.End) || range.Contains(Begin) || range.Contains(End);
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}", Begin.ToString("dd.MM.yyyy HH:mm:ss"), End.ToString("dd.MM.yyyy HH:mm:ss"));
        }
    }
}
