/*
 * Tests that placing a host asset on a roadway through the viewer's add and edit dialog writes
 * RWCOMP rows with distances converted to feet, and that invalid saves are refused. Helpers insert
 * a roadway type, link an asset type to it with an attachment method, add a 10000 ft roadway of
 * that type, and open RoadwayInfoViewerApplet on it. Open then calls the viewer's menu rule to
 * reach CreateAssetApplet and picks the along-road units. The units must be picked before the
 * save, since their values scale the typed distances. Results are read back through Placed, from
 * the table, and through the viewer model's features.
 */
using System;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>Placing a host asset on a roadway and editing it, from the roadway viewer (CreateAssetApplet).</summary>
	public class PlaceAssetTests
	{
		/// <summary>A roadway of a new type, 10000 ft long, on which assets of the asset type may be placed.</summary>
		private static IRoadway NewRoadway(int assetType, string attachment, out int roadwayType)
		{
			// The new type's key comes back through the out parameter; the second insert makes
			// assets of assetType placeable on it with the given attachment method. In these
			// tests, "P" types are saved with only a start and get equal start and end.
			roadwayType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWASSETTYPE (COMPTYPE, RWTYPEKEY, ATTACHMETH, ROWPTRAIT) VALUES (@p0, @p1, @p2, 'A')", assetType, roadwayType, attachment);
			// The roadway itself is of asset type 100, so the row "AssetType.100" places one
			// roadway on another.
			return Road(roadwayType);
		}

		/// <summary>
		/// Builds another roadway of an existing type, so a second roadway of the same type can
		/// serve as the asset placed on the first.
		/// </summary>
		private static IRoadway Road(int roadwayType)
		{
			IRoadway roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = roadwayType;
			roadway.AssetType.AssetType = 100;
			roadway.Add();
			return roadway;
		}

		/// <summary>A host asset (a sign, type 101); its ID.</summary>
		private static string Sign()
		{
			string id = Session.Unique("S");
			// The dialog's AssetControl1 takes this UNITID to find the asset.
			Db.Insert("INSERT INTO ASSETMANAGEMENT.COMP (COMPTYPE, UNITID) VALUES (101, @p0)", id);
			return id;
		}

		private static Session OpenViewer(IRoadway roadway)
		{
			Session s = new Session();
			s.Host.Start(typeof(RoadwayInfoViewerApplet).FullName, roadway.AssetKey);
			return s.Show();
		}

		private static LinearViewerModel Viewer(Session s) { return ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model; }

		/// <summary>Opens the dialog from the row's or feature's menu, with the units of the along-road boxes chosen (their values: feet per unit).</summary>
		private static void Open(Session s, string rule, string args, string unit)
		{
			s.Post(rule, "RoadwayViewer1", args);
			Assert.IsType<CreateAssetApplet>(s.Current);
			s.Show();
			// Each unit value is feet per unit: "5280" gives miles, "1" gives feet, and "DM:" plus
			// a marker key measures from that distance marker.
			s.Submit("ConvertFromUnit", "ddbFromUOM", null, "ddbFromUOM=" + unit);
			s.Submit("ConvertToUnit", "ddbToUOM", null, "ddbToUOM=" + unit);
		}

		private static string Html(Session s, string control)
		{
			var w = new System.IO.StringWriter();
			s.Current.Page.FindAppletControl(control).RenderControl(new System.Web.UI.HtmlTextWriter(w));
			return w.ToString();
		}

		private static string Placed(int roadway)
		{
			// Gives "from-to" in feet for each row placed on the roadway, in ATTACHKEY order and
			// joined by "; ". With no rows it gives an empty string.
			var rows = Db.Query("SELECT ATTACHKEY, DISTFROMFT, DISTTOFT FROM ASSETMANAGEMENT_ROADWAY.RWCOMP WHERE COMPKEY = @p0 ORDER BY ATTACHKEY", roadway).Rows;
			return string.Join("; ", rows.Cast<System.Data.DataRow>().Select(r => r[1] + "-" + r[2]));
		}

		[Fact]
		public void PlaceACrossingRoadwayAndEditIt()
		{
			int type;
			IRoadway roadway = NewRoadway(100, "E", out type);
			IRoadway crossing = Road(type);
			string rowp = Session.Unique("P");
			int rowpKey = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY, PARENTKEY) VALUES (@p0, @p1, 1)", rowp, type);
			Session s = OpenViewer(roadway);

			// A new asset: along the road in miles, across it in feet, the right-of-way position picked in its popup.
			Open(s, "AddFeature", "AssetType.100|", "5280");
			// The across-road boxes use feet, so 10 and 30 are stored as typed.
			s.Submit("ConvertCrossFromUnit", "ddbUOMcrossFrom", null, "ddbUOMcrossFrom=1");
			s.Submit("ConvertCrossToUnit", "ddbUOMcrossTo", null, "ddbUOMcrossTo=1");
			s.Submit("PopupROWPSelector", "ebROWP");
			// The popup is a tree: the roadway type's node, then that type's position node.
			s.Pick("SelectROWPFromPopup", "RoadwayType." + type, "RoadwayType." + type + "." + rowpKey);
			Assert.Equal(rowp, ((EditBox)s.Current.FindControl("ebROWP")).Text);
			s.Submit("CreateAssetSaveRule", "button1", null, "AssetControl1=" + crossing.ID, "distStartBox=0.1", "distEndBox=0.2",
				"ebCrossFrom=10", "ebCrossTo=30", "SchmIconDDB=INTERSECTION", "ddbSide=L");

			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			var row = Db.Query("SELECT * FROM ASSETMANAGEMENT_ROADWAY.RWCOMP WHERE COMPKEY = @p0", roadway.AssetKey).Rows.Cast<System.Data.DataRow>().Single();
			// 0.1 mi × 5280 = 528 ft and 0.2 mi = 1056 ft.
			Assert.Equal(new object[] { crossing.AssetKey, 528d, 1056d, 10d, 30d, rowpKey, "INTERSECTION", "L" },
				new[] { row["ASSOCKEY"], row["DISTFROMFT"], row["DISTTOFT"], row["RWFROMFT"], row["RWTOFT"], row["ROWP"], row["ICON"], row["SIDE"] });
			string key = row["ATTACHKEY"].ToString();
			LinearViewerModel viewer = Viewer(s);
			// Each feature's Id is the row's ATTACHKEY, and its stretch is the stored feet.
			Assert.Contains(viewer.Features, f => f.RowId == "AssetType.100" && f.Id == key && f.From == 528 && f.To == 1056);
			// The INTERSECTION icon and side L show up as an intersection at the asset's start,
			// 528, on the left, labelled with the crossing's ID.
			Assert.Contains(viewer.Intersections, i => i.At == 528 && i.Type == IntersectionType.Intersection && i.Side == NodeSide.Left && i.Text == crossing.ID);

			// The edit shows the asset; its new place in feet is saved over it.
			Open(s, "EditFeature", "AssetType.100|" + key, "1");
			Assert.Contains(crossing.ID, Html(s, "AssetControl1"));
			// AssetControl1 is not posted, so the edited row keeps its asset; Placed then shows a
			// single, moved row.
			s.Submit("CreateAssetSaveRule", "button1", null, "distStartBox=2000", "distEndBox=2500");
			Assert.Equal("2000-2500", Placed(roadway.AssetKey));
			Assert.Contains(Viewer(s).Features, f => f.Id == key && f.From == 2000 && f.To == 2500);
		}

		/// <summary>Clears the messages shown, posts the save and gives the message beside the control.</summary>
		private static string Refused(Session s, string control, params string[] fields)
		{
			// The "msg:" entries are removed, and the keys are copied first, so Message reads only
			// what this save sets.
			foreach (string k in s.Current.ClientState.Keys.Where(k => k.StartsWith("msg:")).ToList()) s.Current.ClientState.Remove(k);
			s.Submit("CreateAssetSaveRule", "button1", null, fields);
			Assert.IsType<CreateAssetApplet>(s.Current);
			return s.Message(control);
		}

		[Fact]
		public void RefusedPlacesSaveNothing()
		{
			int type, otherType;
			IRoadway roadway = NewRoadway(101, "E", out type);
			NewRoadway(101, "E", out otherType);
			string foreign = Session.Unique("P");
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY, PARENTKEY) VALUES (@p0, @p1, 1)", foreign, otherType);
			string sign = Sign();
			Session s = OpenViewer(roadway);
			Open(s, "AddFeature", "AssetType.101|", "1");

			// Fields not posted keep their earlier values across these saves. This save carries
			// the sign, start 500 and end 600 into the later calls, which change one box each.
			Assert.Equal("No asset NOSIGN of this type.", Refused(s, "AssetControl1", "AssetControl1=NOSIGN", "distStartBox=500", "distEndBox=600"));
			// 10500 ft lies past the 10000 ft roadway.
			Assert.Equal("The distance is not on the roadway.", Refused(s, "distEndBox", "AssetControl1=" + sign, "distStartBox=10500", "distEndBox="));
			Assert.Equal("The end of the asset must not come before its start.", Refused(s, "distEndBox", "distStartBox=500", "distEndBox=400"));
			// This position belongs to the other roadway type, so it is not valid here.
			Assert.Equal("No such right-of-way position for this roadway's type.", Refused(s, "ebROWP", "distEndBox=600", "ebROWP=" + foreign));
			// None of the four refusals wrote a row.
			Assert.Equal("", Placed(roadway.AssetKey));

			// The same asset a second time on the roadway.
			s.Submit("CreateAssetSaveRule", "button1", null, "ebROWP=");
			// Clearing the position leaves the sign at 500-600 from the earlier posts, and that
			// save succeeds.
			Assert.Equal("500-600", Placed(roadway.AssetKey));
			Open(s, "AddFeature", "AssetType.101|", "1");
			// A second placement of the same sign on this roadway is refused and adds no row.
			Assert.Equal("This asset is already placed on the roadway.", Refused(s, "AssetControl1", "AssetControl1=" + sign, "distStartBox=700", "distEndBox=800"));
			Assert.Equal("500-600", Placed(roadway.AssetKey));
		}

		[Fact]
		public void MeasuredFromTheRoadwayEndAndFromAReferencePoint()
		{
			int type;
			IRoadway roadway = NewRoadway(101, "E", out type);
			Session s = OpenViewer(roadway);
			Open(s, "AddFeature", "AssetType.101|", "1");
			s.Submit("CreateAssetSaveRule", "button1", null, "AssetControl1=" + Sign(), "ddbMeasFrom=RE", "distStartBox=100", "distEndBox=300");
			// Measured from the end of the 10000 ft roadway: 10000 − 300 = 9700 and 10000 − 100 =
			// 9900.
			Assert.Equal("9700-9900", Placed(roadway.AssetKey));

			// The middle of that asset becomes the reference point (9800 ft); the next one is placed from 50 to 150 ft past it.
			string key = Viewer(s).Features.Single(f => f.RowId == "AssetType.101").Id;
			s.Post("SetReferencePoint", "RoadwayViewer1", "AssetType.101|" + key);
			s.Show();
			// "M" takes the middle of 9700-9900, which is 9800 ft.
			s.Submit("SelectRefPoint", "button1", null, "RefPointArray=M");
			Open(s, "AddFeature", "AssetType.101|", "1");
			// RPTE counts forward from the reference point: 9800 + 50 = 9850 and 9800 + 150 =
			// 9950.
			s.Submit("CreateAssetSaveRule", "button1", null, "AssetControl1=" + Sign(), "ddbMeasFrom=RPTE", "distStartBox=50", "distEndBox=150");
			Assert.Equal("9700-9900; 9850-9950", Placed(roadway.AssetKey));
			Assert.Contains(Viewer(s).Features, f => f.RowId == "AssetType.101" && f.From == 9850 && f.To == 9950);
		}

		[Fact]
		public void AnAssetWithoutAUnitTypeGetsNoSubRow()
		{
			int type;
			IRoadway roadway = NewRoadway(101, "P", out type);
			Session s = OpenViewer(roadway);
			Open(s, "AddFeature", "AssetType.101|", "1");
			s.Submit("CreateAssetSaveRule", "button1", null, "AssetControl1=" + Sign(), "distStartBox=1500");
			// Only the asset type's own row appears, with no rows below it.
			Assert.Equal(new[] { "AssetType.101" }, Viewer(s).Rows.Where(r => r.Id.StartsWith("AssetType.101")).Select(r => r.Id).ToArray());
		}

		[Fact]
		public void APointMeasuredFromADistanceMarker()
		{
			int type;
			IRoadway roadway = NewRoadway(101, "P", out type);
			int dmType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			int marker = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDM (DMTYPEKEY, NAME) VALUES (@p0, 'MP1')", dmType);
			// The marker stands 5280 ft along the roadway, in a marker type counted in miles.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, @p2, 5280, 5280)", roadway.AssetKey, dmType, marker);
			Session s = OpenViewer(roadway);

			// Half a mile past mile post MP1 (at 5280 ft): 7920 ft, a point.
			Open(s, "AddFeature", "AssetType.101|", "DM:" + marker);
			s.Submit("CreateAssetSaveRule", "button1", null, "AssetControl1=" + Sign(), "distStartBox=0.5");
			// 5280 + 0.5 × 5280 = 7920. With only a start given, the end equals it.
			Assert.Equal("7920-7920", Placed(roadway.AssetKey));
			Assert.Contains(Viewer(s).Features, f => f.RowId == "AssetType.101" && f.From == 7920 && f.To == 7920);
		}
	}
}
