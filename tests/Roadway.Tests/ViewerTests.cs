/*
 * Builds roadways directly in the database, opens the roadway viewer on one, acts on it through
 * posted rules and checks both the viewer's model and the database rows. Each test makes its own
 * roadway type, feature types and roadway through NewRoadway, places features with Place, opens
 * the viewer with OpenViewer and reads the drawn model through Viewer. Expired features are placed
 * next to current ones so each test can tell which of them the viewer or the action took.
 */
using System;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>The roadway viewer (RoadwayInfoViewerApplet with its ViewerCreatorApplet) and what it opens.</summary>
	public class ViewerTests
	{
		/// <summary>A roadway of a new type, 10000 ft long, with the feature types CURB (elements) and STRIPE (markings).</summary>
		private static IRoadway NewRoadway(out int curb, out int stripe)
		{
			int type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			curb = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE) VALUES (@p0, 'CURB')", type);
			stripe = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWMRKTYPE (RWTYPEKEY, CODE) VALUES (@p0, 'STRIPE')", type);
			// The length of 10000 ft is what EndLineage reports when the roadway starts at 0.
			IRoadway roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = type;
			roadway.AssetType.AssetType = 100;
			roadway.Add();
			return roadway;
		}

		/// <summary>A placed element or marking, in effect since yesterday, expired yesterday if so.</summary>
		private static long Place(string table, string typeColumn, int roadway, int type, double from, double to, string value, bool expired = false)
		{
			// The feature takes effect two days back; an expired one ends one day back, so it is
			// already past today while its span stays valid. Table and column names are joined
			// into the SQL from the callers' fixed names.
			return Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY." + table + " (COMPKEY, " + typeColumn + ", DISTFROMFT, DISTTOFT, CHARVALUE, EFFDTTM, EXPDTTM) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
				roadway, type, from, to, value, DateTime.Today.AddDays(-2), expired ? (object)DateTime.Today.AddDays(-1) : null);
		}

		private static Session OpenViewer(IRoadway roadway)
		{
			Session s = new Session();
			// The viewer starts with the roadway's asset key as its only argument; Show renders
			// it, which Viewer needs before it can find the control.
			s.Host.Start(typeof(RoadwayInfoViewerApplet).FullName, roadway.AssetKey);
			return s.Show();
		}

		/// <summary>
		/// Needs a rendered page, so call it only after Show.
		/// </summary>
		private static LinearViewerModel Viewer(Session s) { return ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model; }

		[Fact]
		public void ViewARoadway()
		{
			int curb, stripe;
			IRoadway roadway = NewRoadway(out curb, out stripe);
			long conc = Place("RWELM", "ELMTYPEKEY", roadway.AssetKey, curb, 0, 1000, "CONC");
			Place("RWELM", "ELMTYPEKEY", roadway.AssetKey, curb, 2000, 3000, "OLD", true);
			long white = Place("RWMRK", "MRKTYPEKEY", roadway.AssetKey, stripe, 500, 9000, "WHITE");
			Place("RWMRK", "MRKTYPEKEY", roadway.AssetKey, stripe, 500, 9000, "GONE", true);

			LinearViewerModel viewer = Viewer(OpenViewer(roadway));
			Assert.Equal(roadway.ID, viewer.AssetDisplayName);
			Assert.Contains(viewer.Rows, r => r.Id == "ElementType." + curb && r.Label == "CURB");
			// Only the current rows appear: the expired OLD element and GONE marking are left out.
			// Sorting the strings makes the check independent of drawing order.
			Assert.Equal(new[] { "ElementType." + curb + " " + conc + " 0-1000", "MarkingType." + stripe + " " + white + " 500-9000" },
				viewer.Features.Select(f => f.RowId + " " + f.Id + " " + f.From + "-" + f.To).OrderBy(f => f).ToArray());
			Assert.Contains(viewer.Commands, c => c.RowId == "ElementType." + curb && c.Rule == "EditFeature" && c.FeatureLevel);
			Assert.Equal(10000, viewer.EndLineage);
		}

		[Fact]
		public void ExpireAndReactivateFromTheViewer()
		{
			int curb, stripe;
			IRoadway roadway = NewRoadway(out curb, out stripe);
			Session s = OpenViewer(roadway);

			// The action opens a confirmation; Show renders it before its expire button is
			// submitted.
			s.Post("RoadwayExpireRule", "ActionBtn");
			s.Show();
			s.Submit("ExpireConfirmRule", "btnExpire");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			// Expiring from the viewer sets the expiry to today's date.
			Assert.Equal(DateTime.Today, Db.Query("SELECT EXPDTTM FROM ASSETMANAGEMENT.COMP WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0]);
			Assert.Contains("was expired", s.Host.Messages.Last());

			s.Post("ActivateRWRule", "ActionBtn");
			Assert.Equal(DBNull.Value, Db.Query("SELECT EXPDTTM FROM ASSETMANAGEMENT.COMP WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0]);
		}

		[Fact]
		public void ANewVersionTakesOnlyTheChosenKindsAndTheOldOneBecomesHistoric()
		{
			int curb, stripe;
			IRoadway roadway = NewRoadway(out curb, out stripe);
			// Set in the table after Add, so the new version starts at 500 and ends at 500 + 10000
			// = 10500.
			Db.Execute("UPDATE ASSETMANAGEMENT_ROADWAY.RWROAD SET STARTFT = 500 WHERE COMPKEY = @p0", roadway.AssetKey);
			Place("RWELM", "ELMTYPEKEY", roadway.AssetKey, curb, 0, 1000, "CONC");
			Place("RWELM", "ELMTYPEKEY", roadway.AssetKey, curb, 2000, 3000, "OLD", true);
			Place("RWMRK", "MRKTYPEKEY", roadway.AssetKey, stripe, 500, 9000, "WHITE");
			Session s = OpenViewer(roadway);

			s.Post("OnCreateNewVersion", "ActionBtn");
			s.Show();
			// The count is 1 because the expired OLD element is not offered for copying.
			Assert.Equal("Elements (1)", ((Welririx.UI.Web.Controls.CheckBox)s.Current.FindControl("CopyElements")).Text);
			s.Submit("VersionSaveRule", "btnVersion", null, "CopyElements=Y");

			var versions = Db.Query("SELECT COMPKEY, VERSION, ISCURRENT FROM ASSETMANAGEMENT_ROADWAY.RWROAD JOIN ASSETMANAGEMENT.COMP USING (COMPKEY) WHERE UNITID = @p0 ORDER BY VERSION", roadway.ID).Rows;
			Assert.Equal("N", versions[0]["ISCURRENT"]);
			Assert.Equal("Y", versions[1]["ISCURRENT"]);
			int current = (int)versions[1]["COMPKEY"];
			Assert.Equal(1, Session.Count("RWELM", "COMPKEY = @p0", current));
			// Only elements were checked, so the STRIPE marking is not copied.
			Assert.Equal(0, Session.Count("RWMRK", "COMPKEY = @p0", current));
			// The old version, now historic, keeps both of its elements.
			Assert.Equal(2, Session.Count("RWELM", "COMPKEY = @p0", roadway.AssetKey));
			// After saving, the viewer shows the new version.
			Assert.Equal(current, s.Current.GetStateValue("RoadwayKey"));
			Assert.Contains(Viewer(s).Features, f => f.RowId == "ElementType." + curb && f.From == 0);
			// The new version is shown from its start to its end (start 500 plus length 10000).
			Assert.Equal(10500, Viewer(s).EndLineage);
		}

		[Fact]
		public void TheHistoryOfAFeatureTypeShowsCurrentAndExpiredFeatures()
		{
			int curb, stripe;
			IRoadway roadway = NewRoadway(out curb, out stripe);
			Place("RWELM", "ELMTYPEKEY", roadway.AssetKey, curb, 0, 1000, "CONC");
			Place("RWELM", "ELMTYPEKEY", roadway.AssetKey, curb, 2000, 3000, "OLD", true);
			Session s = OpenViewer(roadway);

			// The argument is the row id, a bar, then an empty feature id, which asks for the
			// whole feature type.
			s.Post("DisplayHistory", "RoadwayViewer1", "ElementType." + curb + "|");
			Assert.IsType<RoadwayHistoryViewerApplet>(s.Current);
			s.Show();
			LinearViewerModel history = Viewer(s);
			// The history also shows expired features; other tooltips are filtered out so only
			// these two are compared.
			Assert.Equal(new[] { "CONC", "OLD" }, history.Features.Select(f => f.Tooltip).Where(t => t == "CONC" || t == "OLD").OrderBy(t => t).ToArray());
		}

		[Fact]
		public void TheMiddleOfAFeatureBecomesTheReferencePoint()
		{
			int curb, stripe;
			IRoadway roadway = NewRoadway(out curb, out stripe);
			long element = Place("RWELM", "ELMTYPEKEY", roadway.AssetKey, curb, 3000, 5000, "ASPH");
			Session s = OpenViewer(roadway);

			// Row id and feature id joined by a bar pick the one placed element.
			s.Post("SetReferencePoint", "RoadwayViewer1", "ElementType." + curb + "|" + element);
			s.Show();
			s.Submit("SelectRefPoint", "button1", null, "RefPointArray=M");
			// M takes the middle of the element: (3000 + 5000) / 2 = 4000.
			Assert.Equal(4000, Viewer(s).ReferencePoint);
		}
	}
}
