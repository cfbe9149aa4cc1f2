/*
 * Writes a RadGridView's columns to an XML file as a GridState element with one Column element per
 * column, and reads them back by matching UniqueName. DefaultConnectionType must be set before
 * either call: SaveState stamps it on the file and LoadState compares it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ScoutConfig.Common;
using Telerik.Windows.Controls;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// Keeps the column layout of a grid (order, visibility, width) in an XML file between runs.
    /// A layout saved under another connection type is not applied.
    /// </summary>
    public class RadGridViewSettings
    {
        private readonly RadGridView _grid;

        public RadGridViewSettings(RadGridView grid)
        {
            _grid = grid;
        }

        public ConnectionType DefaultConnectionType { get; set; }

        public void SaveState(string fileName)
        {
            // Width is split into Value and UnitType attributes so LoadState can rebuild a
            // GridViewLength. A null UniqueName is written as an empty string.
            new XElement("GridState",
                new XAttribute("ConnectionType", DefaultConnectionType),
                _grid.Columns.Select(column => new XElement("Column",
                    new XAttribute("UniqueName", column.UniqueName ?? string.Empty),
                    new XAttribute("DisplayIndex", column.DisplayIndex),
                    new XAttribute("IsVisible", column.IsVisible),
                    new XAttribute("Width", column.Width.Value),
                    new XAttribute("WidthUnit", column.Width.UnitType)))).Save(fileName);
        }

        public void LoadState(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }
            var state = XElement.Load(fileName);
            // The enum is compared by name. For example, a file stamped Server is ignored when
            // DefaultConnectionType is Local, and the grid is left as it is.
            if ((string)state.Attribute("ConnectionType") != DefaultConnectionType.ToString())
            {
                return;
            }
            foreach (var saved in state.Elements("Column"))
            {
                // A saved column with no current match is skipped, and current columns missing
                // from the file keep their layout. With duplicate names, only the first column is
                // set.
                var column = _grid.Columns.FirstOrDefault(c => c.UniqueName == (string)saved.Attribute("UniqueName"));
                if (column != null)
                {
                    column.DisplayIndex = (int)saved.Attribute("DisplayIndex");
                    column.IsVisible = (bool)saved.Attribute("IsVisible");
                    column.Width = new GridViewLength((double)saved.Attribute("Width"), (GridViewLengthUnitType)Enum.Parse(typeof(GridViewLengthUnitType), (string)saved.Attribute("WidthUnit")));
                }
            }
        }
    }
}
