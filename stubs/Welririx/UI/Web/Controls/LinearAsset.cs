// Stand-in for the host platform (Welririx.UI.Web.Controls): the linear asset viewer (a roadway's straight-line
// diagram). What the applet puts into it (rows, features from-to feet, menu commands, rulers, distance marker sections,
// intersections, the visible range) is kept with the applet; it renders as an HTML table: a ruler, a row per feature
// type with its features drawn at their places and listed with their menu commands, which post their rule with
// "row|feature" as the argument; unless the map panel is collapsed, a link that shows the asset on the host's map. The
// condition viewer adds a chart per condition index of its ratings over time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Configuration;

namespace Welririx.UI.Web.Controls.LinearAsset
{
	/// <summary>What a viewer row shows.</summary>
	public enum FeatureRowType
	{
		Normal, Attribute, Element, Lane, Marking, DistanceMarker, WorkOrderType, InspectionType, RW_InspType, SR_FEATURE_0,
		RWINFORMATION_FEATURE_1, CDRProj, Linear, Activity, ActivityWithAssociatedAsset, HistoryRow, Label
	}
}

namespace Welririx.UI.Web.Controls
{
	using Welririx.UI.Web.Controls.LinearAsset;

	public enum MenuParams { None }

	public enum IntersectionType
	{
		Intersection, Interchange, Overpass, Underpass, Signalized, Roundabout, RailwayCrossing, RRCrossing, Water, Waterway,
		Boundary, Exit, Facility, Miscellaneous, Misc
	}

	public enum NodeSide { None, Both, Left, Right }

	/// <summary>What a linear viewer shows.</summary>
	public class LinearViewerModel
	{
		public class Row { public string Id, Label, UnitType; public FeatureRowType Type; public int Order; }
		public class Feature { public string RowId, Id, Tooltip; public double From, To; }
		public class Command { public string RowId, Label, Rule; public bool FeatureLevel; public int SecurityId; }
		public class Intersection { public double At; public IntersectionType Type; public NodeSide Side; public string Text; }
		public class MarkingSection { public string Name; public double From, To, MarkerFrom, MarkerTo; }
		/// <summary>A condition index the viewer charts (its ratings run from Low to High), and a rating of a stretch on a date.</summary>
		public class ConditionIndex { public string Id, Name; public double Low, High; }
		public class Rating { public string IndexId; public double From, To, Value; public DateTime Date; }

		public readonly List<Row> Rows = new List<Row>();
		public readonly List<Feature> Features = new List<Feature>();
		public readonly List<Command> Commands = new List<Command>();
		public readonly List<Intersection> Intersections = new List<Intersection>();
		public readonly List<MarkingSection> MarkingSections = new List<MarkingSection>();
		public readonly List<ConditionIndex> Indexes = new List<ConditionIndex>();
		public readonly List<Rating> Ratings = new List<Rating>();
		public int ControlActualWidth = 800, AssetKey;
		public bool GISViewCollapsed, SchematicViewCollapsed, ShowTopDistanceMarkers, ShowBottomDistanceMarkers, CreateWorkOrderFromRuler;
		public LinearUnit TopLineageRulerUnit, BottomLineageRulerUnit, NeutralUnit;
		public double BeginLineage, EndLineage, PixelsPerUnit = Default;
		/// <summary>Pixels per foot at 100 % zoom, as the viewer starts.</summary>
		public const double Default = 0.0013636363636363637;
		public double? ReferencePoint;
		public string AssetDisplayName, RangeDescription;
	}

	public class LinearAssetViewer : AppletControl, IPostedControl
	{
		/// <summary>The viewer's contents, kept with the applet.</summary>
		public LinearViewerModel Model
		{
			get
			{
				object m;
				if (!Applet.ClientState.TryGetValue("viewer:" + ID, out m)) Applet.ClientState["viewer:" + ID] = m = new LinearViewerModel();
				return (LinearViewerModel)m;
			}
		}

		/// <summary>Empties the viewer before it is filled again.</summary>
		public void Clear() { Applet.ClientState["viewer:" + ID] = new LinearViewerModel(); }

		public int ControlActualWidth { get { return Model.ControlActualWidth; } set { Model.ControlActualWidth = value; } }
		public bool GISViewCollapsed { get { return Model.GISViewCollapsed; } set { Model.GISViewCollapsed = value; } }
		public bool SchematicViewCollapsed { get { return Model.SchematicViewCollapsed; } set { Model.SchematicViewCollapsed = value; } }
		public bool ShowTopDistanceMarkers { get { return Model.ShowTopDistanceMarkers; } set { Model.ShowTopDistanceMarkers = value; } }
		public bool ShowBottomDistanceMarkers { get { return Model.ShowBottomDistanceMarkers; } set { Model.ShowBottomDistanceMarkers = value; } }
		public bool CreateWorkOrderFromRuler { get { return Model.CreateWorkOrderFromRuler; } set { Model.CreateWorkOrderFromRuler = value; } }
		public LinearUnit TopLineageRulerUnit { get { return Model.TopLineageRulerUnit; } set { Model.TopLineageRulerUnit = value; } }
		public LinearUnit BottomLineageRulerUnit { get { return Model.BottomLineageRulerUnit; } set { Model.BottomLineageRulerUnit = value; } }
		public LinearUnit NeutralUnit { get { return Model.NeutralUnit; } set { Model.NeutralUnit = value; } }
		public double BeginLineage { get { return Model.BeginLineage; } set { Model.BeginLineage = value; } }
		public double EndLineage { get { return Model.EndLineage; } set { Model.EndLineage = value; } }
		/// <summary>The zoom: pixels per foot at 100 % is the control's width over the range; this scales it (1 = 100 %).</summary>
		public double PixelsPerUnit { get { return Model.PixelsPerUnit; } set { Model.PixelsPerUnit = value; } }
		public string AssetDisplayName { get { return Model.AssetDisplayName; } set { Model.AssetDisplayName = value; } }
		public string RangeDescription { get { return Model.RangeDescription; } set { Model.RangeDescription = value; } }
		public int AssetKey { get { return Model.AssetKey; } set { Model.AssetKey = value; } }

		public void AddAssetType(string rowId, string label, FeatureRowType type, int order = 0, string unitType = "")
		{
			Model.Rows.RemoveAll(r => r.Id == rowId);
			Model.Rows.Add(new LinearViewerModel.Row { Id = rowId, Label = label, Type = type, Order = order, UnitType = unitType });
		}

		public void AddFeature(string rowId, string featureId, double from, double to, string tooltip = "")
		{
			Model.Features.Add(new LinearViewerModel.Feature { RowId = rowId, Id = featureId, From = from, To = to, Tooltip = tooltip });
		}

		/// <summary>A command of a row (featureLevel false) or of each feature of the row; the rule gets (row, feature).</summary>
		public void AddMenuCommand(string rowId, bool featureLevel, string label, string rule, int securityId, MenuParams parameters)
		{
			Model.Commands.Add(new LinearViewerModel.Command { RowId = rowId, FeatureLevel = featureLevel, Label = label, Rule = rule, SecurityId = securityId });
		}

		/// <summary>A command of every row.</summary>
		public void AddMenuCommand(bool featureLevel, string label, string rule, int securityId, MenuParams parameters)
		{
			AddMenuCommand(null, featureLevel, label, rule, securityId, parameters);
		}

		public void AddIntersection(double at, IntersectionType type, NodeSide side, string text)
		{
			Model.Intersections.Add(new LinearViewerModel.Intersection { At = at, Type = type, Side = side, Text = text });
		}

		public void AddDistanceMarkingSection(string name, double from, double to, double markerFrom, double markerTo)
		{
			Model.MarkingSections.Add(new LinearViewerModel.MarkingSection { Name = name, From = from, To = to, MarkerFrom = markerFrom, MarkerTo = markerTo });
		}

		public void SetReferencePoint(double feet) { Model.ReferencePoint = feet; }

		/// <summary>The view's state as the page posts it: which panels are collapsed.</summary>
		public string ViewStateString { get { return "GIS=" + (GISViewCollapsed ? 1 : 0) + ";Schematic=" + (SchematicViewCollapsed ? 1 : 0); } }

		public void ApplyPreviousViewStateString(string state)
		{
			foreach (string part in (state ?? "").Split(';'))
			{
				string[] kv = part.Split('=');
				if (kv.Length != 2) continue;
				if (kv[0] == "GIS") GISViewCollapsed = kv[1] == "1";
				if (kv[0] == "Schematic") SchematicViewCollapsed = kv[1] == "1";
			}
		}

		public void Post(VisualApplet applet, string value) { applet.VContext.ControlValues[ID] = value; }

		protected static string Num(double v) { return v.ToString("0.####", CultureInfo.InvariantCulture); }

		/// <summary>A distance in a ruler's unit.</summary>
		protected static string InUnit(double feet, LinearUnit unit)
		{
			return unit == null || unit.FootMultiplier == 0 ? Num(feet) + " ft" : Num(feet / unit.FootMultiplier) + " " + unit.UnitName;
		}

		private void RenderRuler(HtmlTextWriter w, LinearViewerModel m, bool markers, LinearUnit unit, double scale)
		{
			w.Write("<tr><th></th><td><div style=\"position:relative;height:18px;width:" + (int)((m.EndLineage - m.BeginLineage) * scale + 80) + "px;font-size:11px\">");
			if (markers)
			{
				foreach (var s in m.MarkingSections.Where(s => s.To >= m.BeginLineage && s.From <= m.EndLineage))
					w.Write("<span style=\"position:absolute;left:" + (int)((s.From - m.BeginLineage) * scale) + "px\" title=\"" + A(Num(s.MarkerFrom) + "–" + Num(s.MarkerTo)) + "\">|" + H(s.Name) + "</span>");
			}
			else
				for (int i = 0; i <= 4; i++)
				{
					double at = m.BeginLineage + i * (m.EndLineage - m.BeginLineage) / 4;
					w.Write("<span style=\"position:absolute;left:" + (int)((at - m.BeginLineage) * scale) + "px\">|" + H(InUnit(at, unit)) + "</span>");
				}
			w.Write("</div></td></tr>");
		}

		protected override void Render(HtmlTextWriter w)
		{
			LinearViewerModel m = Model;
			double range = Math.Max(m.EndLineage - m.BeginLineage, 1);
			double scale = m.ControlActualWidth * 0.75 / range * m.PixelsPerUnit / LinearViewerModel.Default;
			w.Write("<div id=\"" + A(ID) + "\"><input type=\"hidden\" name=\"" + A(ID) + "\" value=\"" + A(ViewStateString) + "\">");
			w.Write("<h3>" + H(m.AssetDisplayName) + "</h3><p>" + H(m.RangeDescription) + "</p>");
			if (m.ReferencePoint.HasValue) w.Write("<p>Reference point: " + H(InUnit(m.ReferencePoint.Value, m.TopLineageRulerUnit)) + "</p>");
			w.Write("<table class=\"grid\">");
			RenderRuler(w, m, m.ShowTopDistanceMarkers, m.TopLineageRulerUnit, scale);
			foreach (LinearViewerModel.Row row in m.Rows.OrderBy(r => r.Order))
			{
				List<LinearViewerModel.Command> commands = m.Commands.Where(c => (c.RowId == null || c.RowId == row.Id) && (c.SecurityId == 0 || Applet.CurrentUser.HasAccess(c.SecurityId))).ToList();
				w.Write("<tr><th style=\"text-align:left\">" + H(row.Label) + "<span class=\"menu\">");
				foreach (var c in commands.Where(c => !c.FeatureLevel)) w.Write(RuleLink(c.Rule, ID, row.Id + "|", c.Label));
				w.Write("</span></th><td>");
				List<LinearViewerModel.Feature> features = m.Features.Where(f => f.RowId == row.Id && f.To >= m.BeginLineage && f.From <= m.EndLineage).ToList();
				w.Write("<div style=\"position:relative;height:14px;background:#eee;width:" + (int)(range * scale) + "px\">");
				foreach (var f in features)
					w.Write("<span style=\"position:absolute;background:#69c;height:12px;top:1px;left:" + (int)((Math.Max(f.From, m.BeginLineage) - m.BeginLineage) * scale) +
						"px;width:" + Math.Max(2, (int)((Math.Min(f.To, m.EndLineage) - Math.Max(f.From, m.BeginLineage)) * scale)) + "px\" title=\"" + A(f.Tooltip) + "\"></span>");
				w.Write("</div>");
				foreach (var f in features)
				{
					w.Write("<div class=\"feature\">" + H(f.Id) + ": " + H(InUnit(f.From, m.NeutralUnit)) + " – " + H(InUnit(f.To, m.NeutralUnit)) +
						(string.IsNullOrEmpty(f.Tooltip) ? "" : " <small>" + H(f.Tooltip) + "</small>") + "<span class=\"menu\">");
					foreach (var c in commands.Where(c => c.FeatureLevel)) w.Write(RuleLink(c.Rule, ID, row.Id + "|" + f.Id, c.Label));
					w.Write("</span></div>");
				}
				w.Write("</td></tr>");
			}
			RenderRuler(w, m, m.ShowBottomDistanceMarkers, m.BottomLineageRulerUnit, scale);
			w.Write("</table>");
			// The map panel: the host's map, showing the asset.
			if (!m.GISViewCollapsed && m.AssetKey > 1) w.Write("<p>Map: " + RuleLink("ShowMapRule", ID, "", "Show on the map") + "</p>");
			if (m.Intersections.Count > 0)
			{
				w.Write("<p>Intersections: ");
				foreach (var i in m.Intersections.OrderBy(i => i.At)) w.Write(H(i.Type + " " + i.Text + " (" + i.Side + ") at " + InUnit(i.At, m.NeutralUnit)) + "; ");
				w.Write("</p>");
			}
			w.Write("</div>");
		}
	}

	/// <summary>The roadway's viewer.</summary>
	public class RoadwayViewer : LinearAssetViewer { }

	/// <summary>
	/// The condition viewer: a row per inspection type with its inspections drawn along the stretch, and under them a chart
	/// per condition index of its ratings over time (the ratings of stretches in view, by date, each a bar from low to high).
	/// </summary>
	public class RoadwayConditionViewer : LinearAssetViewer
	{
		public void AddInspectionType(string rowId, string label, FeatureRowType type) { AddAssetType(rowId, label, type); }

		public void AddInspection(string rowId, string inspectionId, DateTime completed, double from, double to, string tooltip)
		{
			AddFeature(rowId, inspectionId, from, to, tooltip + " " + AppletControl.Format(completed));
		}

		public void AddConditionIndex(string indexId, string name, double low, double high)
		{
			Model.Indexes.RemoveAll(i => i.Id == indexId);
			Model.Indexes.Add(new LinearViewerModel.ConditionIndex { Id = indexId, Name = name, Low = low, High = high });
		}

		public void AddConditionIndexData(string indexId, double from, double to, double value, DateTime date)
		{
			Model.Ratings.Add(new LinearViewerModel.Rating { IndexId = indexId, From = from, To = to, Value = value, Date = date });
		}

		protected override void Render(HtmlTextWriter w)
		{
			base.Render(w);
			LinearViewerModel m = Model;
			foreach (LinearViewerModel.ConditionIndex index in m.Indexes)
			{
				List<LinearViewerModel.Rating> ratings = m.Ratings.Where(r => r.IndexId == index.Id && r.To >= m.BeginLineage && r.From <= m.EndLineage)
					.OrderBy(r => r.Date).ThenBy(r => r.From).ToList();
				w.Write("<table class=\"grid\"><caption>" + H(index.Name + " (" + Num(index.Low) + "–" + Num(index.High) + ")") + "</caption>" +
					"<tr><th>Date</th><th>From</th><th>To</th><th>Rating</th><th></th></tr>");
				foreach (LinearViewerModel.Rating r in ratings)
				{
					double share = index.High > index.Low ? Math.Max(0, Math.Min(1, (r.Value - index.Low) / (index.High - index.Low))) : 0;
					w.Write("<tr><td>" + H(r.Date) + "</td><td>" + H(InUnit(r.From, m.TopLineageRulerUnit)) + "</td><td>" + H(InUnit(r.To, m.TopLineageRulerUnit)) +
						"</td><td>" + H(Num(r.Value)) + "</td><td><div style=\"background:#69c;height:10px;width:" + (int)(share * 200) + "px\"></div></td></tr>");
				}
				w.Write("</table>");
			}
		}
	}
}
