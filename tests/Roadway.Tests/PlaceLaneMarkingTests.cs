using System;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>Placing and editing lanes and markings on a roadway from the roadway viewer (CreateLaneApplet, CreateMarkingApplet).</summary>
	public class PlaceLaneMarkingTests : IDisposable
	{
		private readonly object unit = Pref("UnitOfMeasure"), width = Pref("LaneWidthUOM");

		/// <summary>The dialogs show distances in the unit of the user's preference: feet here; put back after the test.</summary>
		public PlaceLaneMarkingTests() { User.Configured.Preferences.Set("Feet", "Welririx8", "Roadway", "UnitOfMeasure"); }

		public void Dispose()
		{
			User.Configured.Preferences.Set(unit, "Welririx8", "Roadway", "UnitOfMeasure");
			User.Configured.Preferences.Set(width, "Welririx8", "Roadway", "LaneWidthUOM");
		}

		private static object Pref(string key) { return User.Configured.Preferences.Get("Welririx8", "Roadway", key); }

		/// <summary>A roadway 10000 ft long of a new roadway type with the right of way position LEFT, a lane type and a marking type (row ids come back).</summary>
		private static IRoadway NewRoadway(out string lanes, out string markings, string valueRequired = "N", string validationList = "")
		{
			int type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY) VALUES ('LEFT', @p0)", type);
			object list = Db.Query("SELECT TABLEKEY FROM METADATA.TBLDEFN WHERE COMMONID = @p0", validationList).Rows.Cast<System.Data.DataRow>().Select(r => r[0]).FirstOrDefault() ?? 0;
			lanes = "LaneType." + Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWLANETYPE (RWTYPEKEY, CODE, ATTACHMETH, VALREQ, VALLIST) VALUES (@p0, 'THRU', 'E', @p1, @p2)", type, valueRequired, list);
			markings = "MarkingType." + Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWMRKTYPE (RWTYPEKEY, CODE, ATTACHMETH, VALREQ, VALLIST) VALUES (@p0, 'STRIPE', 'E', @p1, @p2)", type, valueRequired, list);
			IRoadway roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = type;
			roadway.AssetType.AssetType = 100;
			roadway.Add();
			return roadway;
		}

		private static Session OpenViewer(IRoadway roadway)
		{
			Session s = new Session();
			s.Host.Start(typeof(RoadwayInfoViewerApplet).FullName, roadway.AssetKey);
			return s.Show();
		}

		private static LinearViewerModel Viewer(Session s) { return ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model; }

		/// <summary>The features of a row the viewer shows: "id from-to".</summary>
		private static string[] Shown(Session s, string row)
		{
			return Viewer(s).Features.Where(f => f.RowId == row).Select(f => f.Id + " " + f.From + "-" + f.To).ToArray();
		}

		/// <summary>Runs a row's menu command (AddFeature) or a feature's (EditFeature) and shows the dialog it opens.</summary>
		private static Session Menu(Session s, string rule, string row, string feature = "")
		{
			s.Post(rule, "RoadwayViewer1", row + "|" + feature);
			return s.Show();
		}

		[Fact]
		public void PlaceAndEditALane()
		{
			string lanes, markings;
			IRoadway roadway = NewRoadway(out lanes, out markings);
			Session s = Menu(OpenViewer(roadway), "AddFeature", lanes);
			Assert.IsType<CreateLaneApplet>(s.Current);
			s.Submit("CreateLaneSaveRule", "button1", null, "distStartBox=100", "distEndBox=2000", "ebStartWidth=12", "ebEndWidth=10", "ebValue=BUS", "ebROWP=LEFT");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			int lane = (int)Db.Query("SELECT LANEKEY FROM ASSETMANAGEMENT_ROADWAY.RWLN WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0];
			Assert.Equal(new[] { lane + " 100-2000" }, Shown(s, lanes));
			Assert.Equal(1, Session.Count("RWLN", "LANEKEY = @p0 AND STARTWFT = 12 AND ENDWFT = 10 AND CHARVALUE = 'BUS' AND ROWP > 1", lane));

			Menu(s, "EditFeature", lanes, lane.ToString());
			Assert.Equal("100", s.Current.FindControl<EditBox>("distStartBox").Text);
			s.Submit("CreateLaneSaveRule", "button1", null, "distEndBox=3000");
			Assert.Equal(new[] { lane + " 100-3000" }, Shown(s, lanes));
		}
	}
}
