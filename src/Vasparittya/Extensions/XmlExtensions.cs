/*
 * Reads typed values from an XElement's attributes or child elements. When the source element is
 * null, the node is missing or its text does not parse, each reader returns the caller's default.
 * Numbers parse with the invariant culture, so results do not depend on the machine's locale.
 */
using System.Globalization;
using System.Xml.Linq;
using System;
using System.Drawing;

namespace Vasparittya.Extensions
{
	public static class XmlExtensions
	{
		public static string StringAttribute(this XElement source, string name, string defaultValue = null)
		{
			var attr = source?.Attribute(name);
			return attr?.Value ?? defaultValue;
		}

		public static int IntAttribute(this XElement source, string name, int defaultValue = 0)
		{
			var attr = source?.Attribute(name);
			// NumberStyles.Integer accepts surrounding whitespace and a sign, but "12.0" fails and
			// yields the default.
			return (attr != null && int.TryParse(attr.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue);
		}

		public static double DoubleAttribute(this XElement source, string name, double defaultValue = 0.0)
		{
			var attr = source?.Attribute(name);
			// Commas become dots before parsing, so "1,5" reads as 1.5. A value with a thousands
			// separator, such as "1,234.5", becomes "1.234.5", fails and yields the default.
			return (attr != null && double.TryParse(attr.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : defaultValue);
		}

		public static bool BoolAttribute(this XElement source, string name, bool defaultValue = false)
		{
			var attr = source?.Attribute(name);
			// A present value other than "true" in any letter case, such as "1" or "yes", gives
			// false rather than the default.
			return attr != null ? string.Equals(attr.Value, "true", StringComparison.OrdinalIgnoreCase) : defaultValue;
		}

		public static string StringElement(this XElement source, string name, string defaultValue)
		{
			var elem = source?.Element(name);
			// XElement.Value joins the text of all descendants, so an element with child elements
			// returns their combined text.
			return elem?.Value ?? defaultValue;
		}

		public static int IntElement(this XElement source, string name, int defaultValue = 0)
		{
			var elem = source?.Element(name);
			return (elem != null && int.TryParse(elem.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue);
		}

		public static double DoubleElement(this XElement source, string name, double defaultValue = 0.0)
		{
			var elem = source?.Element(name);
			return (elem != null && double.TryParse(elem.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : defaultValue);
		}

		public static bool BoolElement(this XElement source, string name, bool defaultValue = false)
		{
			var elem = source?.Element(name);
			return elem != null ? string.Equals(elem.Value, "true", StringComparison.OrdinalIgnoreCase) : defaultValue;
		}

		public static Size SizeElement(this XElement source, string name, Size defaultValue = default(Size))
		{
			var elem = source?.Element(name);
			var attrWidth = elem?.Attribute("width");
			var attrHeight = elem?.Attribute("height");
			// Both width and height must be present and parse. If either fails, the whole default
			// is returned, not a partial size.
			if (attrWidth != null && attrHeight != null && int.TryParse(attrWidth.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int width) && int.TryParse(attrHeight.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int height))
			{
				return new Size(width, height);
			}
			return defaultValue;
		}
	}
}
