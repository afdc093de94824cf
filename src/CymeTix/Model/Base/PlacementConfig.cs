/*
 * Reads the first rectangle stored in an XML file that uses the data-contract Arrays and
 * System.Drawing namespaces, and returns it as a WPF Rect. A missing file or a missing entry gives
 * null.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace CymeTix.Model.Base
{
    /// <summary>
    /// Reads the first window placement stored in the given XML file.
    /// </summary>
    public static class PlacementConfig
    {
        public static Rect? LoadFirst(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            var doc = XDocument.Load(path);
            XNamespace arraysNs = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
            XNamespace drawingNs = "http://schemas.datacontract.org/2004/07/System.Drawing";

            // Only the first matching key/value element in document order is used, and its key is
            // never read.
            var entry = doc.Descendants(arraysNs + "KeyValueOfstringRectangle3odnvp_PE").FirstOrDefault();
            var value = entry?.Element(arraysNs + "Value");
            if (value == null)
            {
                return null;
            }

            // A missing or non-numeric x or y stays 0, because TryParse sets its out value to 0
            // when it fails.
            int.TryParse(value.Element(drawingNs + "x")?.Value, out var x);
            int.TryParse(value.Element(drawingNs + "y")?.Value, out var y);
            // A missing or unparsable width or height falls back to 800 or 600.
            if (!int.TryParse(value.Element(drawingNs + "width")?.Value, out var w))
            {
                w = 800;
            }
            if (!int.TryParse(value.Element(drawingNs + "height")?.Value, out var h))
            {
                h = 600;
            }

            // Negative sizes are clamped to 0 because Rect throws on a negative width or height,
            // so a stored width of -5 becomes 0.
            return new Rect(x, y, Math.Max(0, w), Math.Max(0, h));
        }
    }
}
