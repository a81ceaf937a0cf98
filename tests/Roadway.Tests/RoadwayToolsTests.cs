/*
 * Drives each roadway tool (split, merge, reverse, add length, remove length, alter start) through
 * its applet page and checks the resulting element rows and roadway row in the database. Every
 * test builds its own roadway with NewRoadway and places CURB elements on it with Element. It then
 * submits the tool's rule with form values and reads the outcome back through Elements and Road,
 * which see only the current roadway row for an ID. Distances go in as a number times the unit in
 * ddbUnitType, so 1 with 5280 means 5280 ft.
 */
using System;
using System.Data;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>The roadway tools, each started as the start page does and run from its page.</summary>
	public class RoadwayToolsTests
	{
		/// <summary>
		/// Prefix joined to an applet's class name in Tool to form the full type name that
		/// Session.Start takes.
		/// </summary>
		private const string Tools = "Welririx.AssetManagement.Roadway.";

		/// <summary>A roadway of a new type, 10000 ft from start 0, with a CURB element type; returns the type.</summary>
		private static IRoadway NewRoadway(out int curb, double start = 0, int type = 0)
		{
			// A type of 0 makes a new roadway type under a unique name. Passing an existing type
			// puts a second roadway on the same type.
			if (type == 0) type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			// Each call adds another CURB element type under the roadway type, so a second call
			// with the same type overwrites curb with the newer key.
			curb = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE) VALUES (@p0, 'CURB')", type);
			IRoadway roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), StartDistanceFeet = start, RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = type;
			roadway.AssetType.AssetType = 100;
			// The from and to directions are 2 and 3, so the reverse test can see them swap and
			// the merge test can check TODIR.
			roadway.FromDirection.DirectionKey = 2;
			roadway.ToDirection.DirectionKey = 3;
			roadway.Add();
			return roadway;
		}

		private static long Element(IRoadway roadway, int type, double from, double to, string value)
		{
			// Elements take effect two days back, so each one is already in force when a tool runs
			// today.
			return Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELM (COMPKEY, ELMTYPEKEY, DISTFROMFT, DISTTOFT, CHARVALUE, EFFDTTM) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
				roadway.AssetKey, type, from, to, value, DateTime.Today.AddDays(-2));
		}

		/// <summary>The current elements of the roadway of the ID as "value from-to".</summary>
		private static string[] Elements(string id)
		{
			// Matches on the unit ID of the current roadway row only, and keeps elements with no
			// expiry or one after today, so expired originals drop out. Sorting by start distance
			// and then by value gives a fixed order to compare arrays against.
			return Db.Query("SELECT CHARVALUE, DISTFROMFT, DISTTOFT FROM ASSETMANAGEMENT_ROADWAY.RWELM JOIN ASSETMANAGEMENT.COMP USING (COMPKEY) JOIN ASSETMANAGEMENT_ROADWAY.RWROAD USING (COMPKEY) " +
				"WHERE UNITID = @p0 AND ISCURRENT = 'Y' AND (RWELM.EXPDTTM IS NULL OR RWELM.EXPDTTM > @p1) ORDER BY DISTFROMFT, CHARVALUE", id, DateTime.Today).Rows.Cast<DataRow>()
				.Select(r => r[0] + " " + r[1] + "-" + r[2]).ToArray();
		}

		private static DataRow Road(string id)
		{
			// Takes the first current row for the ID. The tests rely on there being exactly one.
			return Db.Query("SELECT * FROM ASSETMANAGEMENT_ROADWAY.RWROAD JOIN ASSETMANAGEMENT.COMP USING (COMPKEY) WHERE UNITID = @p0 AND ISCURRENT = 'Y'", id).Rows[0];
		}

		private static Session Tool(string applet) { return new Session().Start(Tools + applet); }

		[Fact]
		public void SplitCutsTheFeatureAcrossThePointAndKeepsTheOthersOnTheirHalf()
		{
			int curb;
			IRoadway roadway = NewRoadway(out curb);
			Element(roadway, curb, 0, 1000, "A");
			Element(roadway, curb, 3000, 6000, "B");
			Element(roadway, curb, 7000, 8000, "C");
			string second = Session.Unique("R");

			Session s = Tool("SplitRoadwayToolApplet");
			// A split at 1 with unit 5280 falls at 5280 ft. Part 1 keeps the roadway's own ID, so
			// the first half stays under it and the second half goes to the new ID.
			s.Submit("RuleSplitRoadway", "button1", null, "ebSplitRoadway=" + roadway.ID, "ebSplitAt=1", "ddbUnitType=5280", "ebRWPart1=" + roadway.ID, "ebRWPart2=" + second);

			// A (0-1000) ends before the point and stays whole. B (3000-6000) spans 5280 and is
			// cut into 3000-5280 and 5280-6000. C lies past the point and goes whole to the second
			// roadway.
			Assert.Equal(new[] { "A 0-1000", "B 3000-5280" }, Elements(roadway.ID));
			Assert.Equal(new[] { "B 5280-6000", "C 7000-8000" }, Elements(second));
			Assert.Equal(5280.0, Road(roadway.ID)["RWLENFT"]);
			Assert.Equal(5280.0, Road(second)["STARTFT"]);
			// A split writes one history row for the source roadway's key.
			Assert.Equal(1, Session.Count("RWTOOLHIST", "COMPKEY = @p0", roadway.AssetKey));
		}

		[Fact]
		public void WithHistoryTheOldRoadwayAndFeaturesExpireAndCopiesTakeTheirPlace()
		{
			int curb;
			IRoadway roadway = NewRoadway(out curb);
			Element(roadway, curb, 3000, 6000, "B");
			string first = Session.Unique("R"), second = Session.Unique("R");

			Session s = Tool("SplitRoadwayToolApplet");
			// With cbRoadwayHistory both parts get new IDs, and the source roadway is expired
			// instead of shortened.
			s.Submit("RuleSplitRoadway", "button1", null, "ebSplitRoadway=" + roadway.ID, "ebSplitAt=5000", "ddbUnitType=1", "ebRWPart1=" + first, "ebRWPart2=" + second, "cbRoadwayHistory=Y");

			DataRow old = Db.Query("SELECT ISCURRENT, EXPDTTM FROM ASSETMANAGEMENT_ROADWAY.RWROAD JOIN ASSETMANAGEMENT.COMP USING (COMPKEY) WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0];
			Assert.Equal("N", old["ISCURRENT"]);
			Assert.Equal(DateTime.Today, old["EXPDTTM"]);
			// The original element keeps its full span to 6000 and only gets an expiry of today.
			Assert.Equal(1, Session.Count("RWELM", "COMPKEY = @p0 AND EXPDTTM = @p1 AND DISTTOFT = 6000", roadway.AssetKey, DateTime.Today));
			Assert.Equal(new[] { "B 3000-5000" }, Elements(first));
			Assert.Equal(new[] { "B 5000-6000" }, Elements(second));
		}

		[Fact]
		public void MergeMovesTheSecondRoadwaysFeaturesOnToFollowTheFirst()
		{
			int curb;
			// The second roadway shares the first one's type and starts at 500 ft. Afterwards curb
			// holds the second CURB type, which both roadways' elements use.
			IRoadway first = NewRoadway(out curb), second = NewRoadway(out curb, 500, first.RoadwayDefinition.RoadwayTypeKey);
			Element(first, curb, 0, 1000, "A");
			Element(second, curb, 500, 1500, "B");
			string merged = Session.Unique("R");

			Session s = Tool("MergeRoadwayToolApplet");
			s.Submit("RuleMergeRoadway", "button1", null, "ebMergeRW=" + first.ID, "ebWithRW=" + second.ID, "ebNewRW=" + merged);

			// B at 500-1500 on the second roadway lands at 10000-11000: its distance, less the
			// second's start of 500, plus the first's length of 10000.
			Assert.Equal(new[] { "A 0-1000", "B 10000-11000" }, Elements(merged));
			Assert.Equal(20000.0, Road(merged)["RWLENFT"]);
			Assert.Equal(3, Road(merged)["TODIR"]);
			Assert.Equal("N", Db.Query("SELECT ISCURRENT FROM ASSETMANAGEMENT_ROADWAY.RWROAD WHERE COMPKEY = @p0", second.AssetKey).Rows[0][0]);
		}

		[Fact]
		public void ReverseMirrorsTheFeaturesAndTurnsAOneSidedAssetToTheOtherSide()
		{
			int curb;
			IRoadway roadway = NewRoadway(out curb);
			Element(roadway, curb, 1000, 3000, "A");
			long sign = Db.Insert("INSERT INTO ASSETMANAGEMENT.COMP (COMPTYPE, UNITID) VALUES (101, @p0)", Session.Unique("S"));
			// A sign asset at 2000 ft on the left side, a point with the same from and to
			// distance.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWCOMP (COMPKEY, ASSOCKEY, DISTFROMFT, DISTTOFT, SIDE) VALUES (@p0, @p1, 2000, 2000, 'L')", roadway.AssetKey, sign);
			// An open service inspection makes the reverse tool stop at the open-items popup
			// before it changes anything.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWSERVINSP (COMPKEY) VALUES (@p0)", roadway.AssetKey);

			Session s = Tool("ReverseRoadwayToolApplet");
			s.Submit("RuleReverseRoadway", "button1", null, "ebRoadway=" + roadway.ID);
			Assert.Equal("OpenItemsPopupPage.aspx", s.Current.Page.ViewPage);
			Assert.Equal("Open inspections: 1", ((Welririx.UI.Web.Controls.Label)s.Show().Current.FindControl("InspCount")).Text);
			// While the popup is up, the elements have not moved yet.
			Assert.Equal(new[] { "A 1000-3000" }, Elements(roadway.ID));
			// Closing the popup lets the reverse go ahead.
			s.Submit("RuleClose", "button1");

			// Each distance is mirrored as 10000 minus the other end: 1000-3000 becomes 7000-9000,
			// and the sign at 2000 becomes 8000.
			Assert.Equal(new[] { "A 7000-9000" }, Elements(roadway.ID));
			DataRow asset = Db.Query("SELECT DISTFROMFT, SIDE FROM ASSETMANAGEMENT_ROADWAY.RWCOMP WHERE COMPKEY = @p0 AND EXPDTTM IS NULL", roadway.AssetKey).Rows[0];
			Assert.Equal(8000.0, asset["DISTFROMFT"]);
			Assert.Equal("R", asset["SIDE"]);
			// The from direction takes the old to direction, 3.
			Assert.Equal(3, Road(roadway.ID)["FROMDIR"]);
		}

		[Fact]
		public void AddedLengthMovesOnTheFeaturesPastItAndStretchesTheOneAcrossIt()
		{
			int curb;
			IRoadway roadway = NewRoadway(out curb);
			Element(roadway, curb, 0, 1000, "A");
			Element(roadway, curb, 1000, 3000, "B");
			Element(roadway, curb, 4000, 5000, "C");

			Session s = Tool("AddRoadwayLengthToolApplet");
			// Inserts 500 ft at 2000 ft.
			s.Submit("RuleAddRoadwayLength", "button1", null, "ebRoadway=" + roadway.ID, "ebStartFrom=2000", "ebAddLength=500", "ddbUnitType=1");

			// A ends at 1000, before the insertion point, and stays. B spans 2000, so its end
			// moves from 3000 to 3500. C starts past the point and shifts by 500.
			Assert.Equal(new[] { "A 0-1000", "B 1000-3500", "C 4500-5500" }, Elements(roadway.ID));
			Assert.Equal(10500.0, Road(roadway.ID)["RWLENFT"]);
		}

		[Fact]
		public void RemovedLengthTakesTheFeaturesInsideCutsThoseAcrossItsEndsAndMovesTheRestBack()
		{
			int curb;
			IRoadway roadway = NewRoadway(out curb);
			Element(roadway, curb, 0, 2500, "A");
			Element(roadway, curb, 2200, 2800, "B");
			Element(roadway, curb, 2900, 4000, "C");
			Element(roadway, curb, 6000, 7000, "D");

			Session s = Tool("RemoveRoadwayLengthToolApplet");
			// Removes the 1000 ft from 2000 to 3000.
			s.Submit("RuleRemoveRoadwayLength", "button1", null, "ebRoadway=" + roadway.ID, "ebStart=2000", "ebLength=1000", "ddbUnitType=1");

			// A (0-2500) is cut back to 2000. B (2200-2800) lies inside the removed length and is
			// dropped. C (2900-4000) loses 2900-3000, then moves back 1000 to 2000-3000. D shifts
			// back to 5000-6000.
			Assert.Equal(new[] { "A 0-2000", "C 2000-3000", "D 5000-6000" }, Elements(roadway.ID));
			Assert.Equal(9000.0, Road(roadway.ID)["RWLENFT"]);
		}

		[Fact]
		public void AlteredStartKeepsTheFeaturesInTheirPlacesAlongTheRoad()
		{
			int curb;
			IRoadway roadway = NewRoadway(out curb, 100);
			Element(roadway, curb, 1100, 2100, "A");

			Session s = Tool("AlterRoadwayStartToolApplet");
			// The new start of 1 with unit 5280 is 5280 ft, a shift of 5180 from the old start of
			// 100.
			s.Submit("RuleAlterRoadwayStart", "button1", null, "ebRoadway=" + roadway.ID, "ebStartFrom=1", "ddbUnitType=5280");

			// A moves by the same 5180, from 1100-2100 to 6280-7280, so it keeps its offset of
			// 1000 from the start.
			Assert.Equal(new[] { "A 6280-7280" }, Elements(roadway.ID));
			Assert.Equal(5280.0, Road(roadway.ID)["STARTFT"]);
		}

		[Fact]
		public void RefusedInputChangesNothing()
		{
			int curb;
			// This roadway starts at 1000, so it runs to 11000.
			IRoadway roadway = NewRoadway(out curb, 1000);
			Element(roadway, curb, 1000, 2000, "A");

			Session s = Tool("SplitRoadwayToolApplet");
			// 11000 is the roadway's end, so it is refused as a split point.
			s.Submit("RuleSplitRoadway", "button1", null, "ebSplitRoadway=" + roadway.ID, "ebSplitAt=11000", "ddbUnitType=1", "ebRWPart1=" + roadway.ID, "ebRWPart2=" + Session.Unique("R"));
			Assert.Equal("The split point must lie inside the roadway.", s.Message("ebSplitAt"));
			// 10999 passes the range check, but using the same ID for both parts draws a message
			// on the second part.
			s.Submit("RuleSplitRoadway", "button1", null, "ebSplitRoadway=" + roadway.ID, "ebSplitAt=10999", "ddbUnitType=1", "ebRWPart1=" + roadway.ID, "ebRWPart2=" + roadway.ID);
			Assert.NotNull(s.Message("ebRWPart2"));
			s = Tool("RemoveRoadwayLengthToolApplet");
			// Removing 1000 ft from 10500 would run to 11500, past the end at 11000.
			s.Submit("RuleRemoveRoadwayLength", "button1", null, "ebRoadway=" + roadway.ID, "ebStart=10500", "ebLength=1000", "ddbUnitType=1");
			Assert.Equal("The length runs past the roadway's end.", s.Message("ebLength"));
			s = Tool("AddRoadwayLengthToolApplet");
			s.Submit("RuleAddRoadwayLength", "button1", null, "ebRoadway=NOSUCHROAD", "ebStartFrom=1500", "ebAddLength=10", "ddbUnitType=1");
			Assert.Equal("No current roadway has this ID.", s.Message("ebRoadway"));

			Assert.Equal(new[] { "A 1000-2000" }, Elements(roadway.ID));
			Assert.Equal(10000.0, Road(roadway.ID)["RWLENFT"]);
			// None of the refused runs wrote a history row.
			Assert.Equal(0, Session.Count("RWTOOLHIST", "COMPKEY = @p0", roadway.AssetKey));
		}
	}
}
