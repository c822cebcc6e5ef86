// Stand-in for SharpKml.Engine.FeatureExtensions (SharpKml): the style a feature is drawn with: the style its
// styleUrl names in the file (through a style map for the given state), overridden by its inline style.
using SharpKml.Dom;

namespace SharpKml.Engine
{
	public static class FeatureExtensions
	{
		public static Style CreateResolvedStyle (this Feature feature, KmlFile file, StyleState state)
		{
			var style = new Style ();
			Merge (style, Resolve (feature.StyleUrl, file, state, 0));
			Merge (style, feature.InlineStyle);
			return style;
		}

		// Only styles of the same file ("#id") are followed; a style map may point to another map.
		static Style Resolve (string url, KmlFile file, StyleState state, int depth)
		{
			if (url == null || !url.StartsWith ("#") || depth > 8)
				return null;
			var selector = file.FindStyle (url.Substring (1));
			var map = selector as StyleMapCollection;
			string next;
			if (map != null)
				return map.StyleUrls.TryGetValue (state, out next) ? Resolve (next, file, state, depth + 1) : null;
			return selector as Style;
		}

		static void Merge (Style into, Style from)
		{
			if (from == null || from.Line == null)
				return;
			if (into.Line == null)
				into.Line = new LineStyle ();
			into.Line.Color = from.Line.Color ?? into.Line.Color;
			into.Line.Width = from.Line.Width ?? into.Line.Width;
		}
	}
}
