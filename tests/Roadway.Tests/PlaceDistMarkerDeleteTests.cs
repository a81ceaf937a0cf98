/*
 * Drives the roadway viewer applet through a test Session to place, edit, refuse and delete
 * features, then checks what the viewer's model shows and what the ASSETMANAGEMENT_ROADWAY tables
 * hold. Each test builds its own roadway and marker type with NewRoadway and opens the viewer with
 * OpenViewer. It then posts viewer rules whose argument is a row id and a feature key joined by a
 * bar. A dialog opened from the viewer is rendered with Show before its save or close rule is
 * submitted, and each refused dialog is closed before the next viewer rule is posted. One test
 * registers LabelInMiles as a marker event handler and removes it again in a finally block.
 */
using System;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>Placing and editing an attached distance marker from the roadway viewer; deleting placed features from it.</summary>
	public class PlaceDistMarkerDeleteTests
	{
		/// <summary>A roadway from 1000 to 11000 ft, and a new distance marker type with the markers A and B.</summary>
		private static IRoadway NewRoadway(out int type, out int a, out int b)
		{
			int rwType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			// The marker type counts in miles, which the placement test relies on when typed miles
			// become feet.
			type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			a = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDM (DMTYPEKEY, NAME) VALUES (@p0, 'A')", type);
			b = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDM (DMTYPEKEY, NAME) VALUES (@p0, 'B')", type);
			// A start of 1000 and a length of 10000 make the roadway run from 1000 to 11000 ft,
			// the bounds the refusal test probes with 500-900 and 10500-11500.
			IRoadway roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), StartDistanceFeet = 1000, RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = rwType;
			roadway.AssetType.AssetType = 100;
			roadway.Add();
			return roadway;
		}

		/// <summary>A placed feature of a kind's table (of no type) on the roadway.</summary>
		private static long Insert(string table, int roadway, double from, double to)
		{
			// Only the roadway key and the two distances are given, so the row carries no type
			// key; the deletion test addresses such rows under a row id ending in 0.
			return Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY." + table + " (COMPKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, @p2)", roadway, from, to);
		}

		private static Session OpenViewer(IRoadway roadway)
		{
			Session s = new Session();
			s.Host.Start(typeof(RoadwayInfoViewerApplet).FullName, roadway.AssetKey);
			return s.Show();
		}

		private static string[] Features(Session s, string row)
		{
			LinearViewerModel viewer = ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model;
			// Each shown feature of the given row becomes "key from-to" in feet, e.g. a marker
			// from 1 to 2 miles reads "key 5280-10560"; other rows are filtered out.
			return viewer.Features.Where(f => f.RowId == row).Select(f => f.Id + " " + f.From + "-" + f.To).ToArray();
		}

		/// <summary>Opens the marker dialog from the row's Add command and saves it with the fields.</summary>
		private static void Place(Session s, int type, params string[] fields)
		{
			// The row id followed by a bar and an empty feature key asks for a new marker of that
			// type; Show renders the dialog so the save can be submitted against its controls.
			s.Post("AddFeature", "RoadwayViewer1", "DistMarkerType." + type + "|");
			s.Show();
			s.Submit("CreateADMSaveRule", "button1", null, fields);
		}

		private static int Markers(IRoadway roadway) { return Session.Count("RWATTDM", "COMPKEY = @p0", roadway.AssetKey); }

		[Fact]
		public void PlaceAndEditADistanceMarkerFromTheViewer()
		{
			int type, a, b;
			IRoadway roadway = NewRoadway(out type, out a, out b);
			Session s = OpenViewer(roadway);

			// In miles: a number typed, then the unit chosen (the unit box posts its change rule).
			s.Post("AddFeature", "RoadwayViewer1", "DistMarkerType." + type + "|");
			s.Show();
			// Each unit box change is submitted together with the typed number, so 1 and 2 are
			// converted with the miles factor of 5280 feet.
			s.Submit("ConvertFromUnit", "ddbFromUOM", null, "distStartBox=1", "ddbFromUOM=5280");
			s.Submit("ConvertToUnit", "ddbToUOM", null, "distEndBox=2", "ddbToUOM=5280");
			s.Submit("CreateADMSaveRule", "button1", null, "ddbDM=" + a, "ebDMStarNum=1", "ebDMEndNum=2");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			var row = Db.Query("SELECT * FROM ASSETMANAGEMENT_ROADWAY.RWATTDM WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0];
			int key = Converter.CastToInt(row["ATTDMKEY"]);
			// Distances are also stored in metres: 5280 × 0.3048 = 1609.344 and 10560 × 0.3048 =
			// 3218.688, beside the numbering 1 and 2.
			Assert.Equal(new object[] { a, type, 1609.344, 3218.688, 1d, 2d, "jsmith" }, new[] { row["DMKEY"], row["DMTYPEKEY"], row["DISTFROMM"], row["DISTTOM"], row["DMFROM"], row["DMTO"], row["ADDBY"] });
			// The viewer places the stretch at 5280-10560 although the roadway starts at 1000 ft,
			// so typed miles are not offset by the start.
			Assert.Equal(new[] { key + " 5280-10560" }, Features(s, "DistMarkerType." + type));

			// Edit: the dialog shows the marker in feet (the viewer's unit); a typed new end is saved in the unit chosen.
			s.Post("EditFeature", "RoadwayViewer1", "DistMarkerType." + type + "|" + key);
			s.Show();
			Assert.Equal("5280", ((EditBox)s.Current.FindControl("distStartBox")).Text);
			s.Submit("ConvertToUnit", "ddbToUOM", null, "ddbToUOM=5280");
			// Choosing miles on the to-unit box converts the shown end: 10560 / 5280 = 2.
			Assert.Equal(2d, s.Current.GetControlValue("distEndBox"));
			// Only the end is resubmitted: 1.5 × 5280 = 7920 ft, while the start keeps 5280.
			s.Submit("CreateADMSaveRule", "button1", null, "distEndBox=1.5");
			Assert.Equal(new[] { key + " 5280-7920" }, Features(s, "DistMarkerType." + type));

			// With a reference point set in the viewer, the marker dialog still opens (it measures from the roadway's start).
			s.Post("SetReferencePoint", "RoadwayViewer1", "DistMarkerType." + type + "|" + key);
			s.Show();
			// M selects the middle of the edited marker, (5280 + 7920) / 2 = 6600 ft, yet marker B
			// typed as 9000-10000 is still saved there, not shifted by 6600.
			s.Submit("SelectRefPoint", "button1", null, "RefPointArray=M");
			Place(s, type, "ddbDM=" + b, "distStartBox=9000", "distEndBox=10000");
			Assert.Contains(Features(s, "DistMarkerType." + type), f => f.EndsWith(" 9000-10000"));
			// Two rows: the edit changed marker A's row rather than adding one, and B is new.
			Assert.Equal(2, Markers(roadway));
		}

		/// <summary>Places a marker that is refused: the dialog stays open with the message beside the box; then it is closed.</summary>
		private static string Refused(Session s, int type, string box, params string[] fields)
		{
			Place(s, type, fields);
			// On refusal Place leaves the marker dialog current, so the message is read beside the
			// given box.
			Assert.IsType<CreateAttachedDistMarkerApplet>(s.Current);
			string message = s.Message(box);
			// Closing returns to the viewer, which the next Place needs because it posts
			// AddFeature to the viewer's control.
			s.Post("CreateADMCloseRule", "button2");
			return message;
		}

		[Fact]
		public void AMarkerOffTheRoadwayBackwardsOrOverlappingAnotherIsRefused()
		{
			int type, a, b;
			IRoadway roadway = NewRoadway(out type, out a, out b);
			// The stored marker A covers 2000-3000 ft with numbering 1 to 2; the refusals below
			// are measured against it or the roadway's bounds.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT, DISTTOFT, DMFROM, DMTO) VALUES (@p0, @p1, @p2, 2000, 3000, 1, 2)", roadway.AssetKey, type, a);
			Session s = OpenViewer(roadway);

			Assert.Equal("The distance is not on the roadway.", Refused(s, type, "distStartBox", "ddbDM=" + a, "distStartBox=500", "distEndBox=900"));
			Assert.Equal("The distance is not on the roadway.", Refused(s, type, "distStartBox", "ddbDM=" + a, "distStartBox=10500", "distEndBox=11500"));
			Assert.Equal("The to distance must not be less than the from distance.", Refused(s, type, "distEndBox", "ddbDM=" + a, "distStartBox=5000", "distEndBox=4000"));
			// Marker B is a different marker but of the same type, so its stretch 2500-3500 is
			// refused for overlapping A's 2000-3000.
			Assert.StartsWith("This stretch overlaps", Refused(s, type, "distStartBox", "ddbDM=" + b, "distStartBox=2500", "distEndBox=3500"));
			// 4000-5000 is free, but numbering 1.5 to 3 for A overlaps A's 1 to 2, reported beside
			// the start number box.
			Assert.StartsWith("This numbering overlaps", Refused(s, type, "ebDMStarNum", "ddbDM=" + a, "distStartBox=4000", "distEndBox=5000", "ebDMStarNum=1.5", "ebDMEndNum=3"));
			Assert.Equal(1, Markers(roadway));

			// The next stretch and numbering, end to start, are taken.
			Place(s, type, "ddbDM=" + a, "distStartBox=3000", "distEndBox=4000", "ebDMStarNum=2", "ebDMEndNum=3");
			// Meeting at 3000 ft and at number 2 is not an overlap, so this save succeeds and
			// returns to the viewer.
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			Assert.Equal(2, Markers(roadway));
		}

		/// <summary>
		/// Asset key of the only roadway whose markers LabelInMiles changes; set by the labelling
		/// test.
		/// </summary>
		private static int labelled;

		/// <summary>A handler of the marker event DMLabelLogic: numbers the new marker of the test's roadway in miles from its from number; refuses a negative one.</summary>
		public static Result LabelInMiles(IComponent component)
		{
			IAttachedDistanceMarker marker = (IAttachedDistanceMarker)component;
			// The registered handler runs for every marker saved while it is in CORE.EVENTHANDLER,
			// so markers of other roadways return Success untouched.
			if (marker.Roadway.AssetKey != labelled) return Result.Success;
			if (marker.DistanceMarkerFrom < 0) return Result.Fail("No labels below 0");
			// The end number is the from number plus the stretch in miles: from 4 over 1000-6280
			// ft gives 4 + 5280 / 5280 = 5.
			marker.DistanceMarkerTo = marker.DistanceMarkerFrom + (marker.FeetToEntity - marker.FeetFromEntity) / 5280;
			return Result.Success;
		}

		[Fact]
		public void ANewMarkerIsLabelledByItsEventHandlerAndIsNotSavedWhenTheHandlerFails()
		{
			int type, a, b;
			IRoadway roadway = NewRoadway(out type, out a, out b);
			long evt = Db.Insert("INSERT INTO CORE.EVENTDEF (FAMILY, BUSOBJ, NAME) VALUES ('AssetManagement.Roadway', 'AttachedDistanceMarker', 'DMLabelLogic')");
			Db.Insert("INSERT INTO CORE.EVENTHANDLER (EVENTKEY, METHOD) VALUES (@p0, @p1)", evt, typeof(PlaceDistMarkerDeleteTests).FullName + ".LabelInMiles");
			labelled = roadway.AssetKey;
			try
			{
				Session s = OpenViewer(roadway);
				// A from number of -1 makes the handler fail: the dialog stays open, the host's
				// last message is the generic save failure and no row is written.
				Place(s, type, "ddbDM=" + a, "distStartBox=1000", "distEndBox=6280", "ebDMStarNum=-1");
				Assert.IsType<CreateAttachedDistMarkerApplet>(s.Current);
				Assert.Equal("The distance marker could not be saved.", s.Host.Messages.Last());
				Assert.Equal(0, Markers(roadway));
				s.Post("CreateADMCloseRule", "button2");

				Place(s, type, "ddbDM=" + a, "distStartBox=1000", "distEndBox=6280", "ebDMStarNum=4");
				Assert.Equal(5d, Db.Query("SELECT DMTO FROM ASSETMANAGEMENT_ROADWAY.RWATTDM WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0]);
			}
			finally
			{
				// The handler row, which carries the event key, goes before the definition;
				// finally runs even when an assertion fails, so the registration does not outlive
				// the test.
				Db.Execute("DELETE FROM CORE.EVENTHANDLER WHERE EVENTKEY = @p0", evt);
				Db.Execute("DELETE FROM CORE.EVENTDEF WHERE EVENTKEY = @p0", evt);
			}
		}

		[Fact]
		public void DeleteAMarkerFromTheViewerAfterCancellingOnce()
		{
			int type, a, b;
			IRoadway roadway = NewRoadway(out type, out a, out b);
			long marker = Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, @p2, 2000, 3000)", roadway.AssetKey, type, a);
			Session s = OpenViewer(roadway);
			string row = "DistMarkerType." + type;

			s.Post("DeleteFeature", "RoadwayViewer1", row + "|" + marker);
			s.Show();
			Assert.Equal("Do you want to delete this distance marker?", ((Label)s.Current.FindControl("ConfirmLabel")).Text);
			// Cancelling returns to the viewer with the marker still shown at 2000-3000.
			s.Submit("CancelDeleteFeature", "button2");
			Assert.Equal(new[] { marker + " 2000-3000" }, Features(s, row));

			s.Post("DeleteFeature", "RoadwayViewer1", row + "|" + marker);
			s.Show();
			// Confirming returns to the viewer and removes the marker from both the viewer row and
			// the table.
			s.Submit("ConfirmDeleteFeature", "button1");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			Assert.Empty(Features(s, row));
			Assert.Equal(0, Markers(roadway));
		}

		[Fact]
		public void FeaturesOfEveryKindAreDeletedFromTheViewer()
		{
			int type, a, b;
			IRoadway roadway = NewRoadway(out type, out a, out b);
			Session s = OpenViewer(roadway);
			// Each kind gives the row id prefix, the table, its key column and the word the
			// confirmation names it by.
			foreach (string[] kind in new[] {
				new[] { "AssetType.", "RWCOMP", "ATTACHKEY", "asset" }, new[] { "AttributeType.", "RWATTR", "ATTRKEY", "attribute" },
				new[] { "ElementType.", "RWELM", "ELMKEY", "element" }, new[] { "LaneType.", "RWLN", "LANEKEY", "lane" }, new[] { "MarkingType.", "RWMRK", "MRKKEY", "marking" } })
			{
				long key = Insert(kind[1], roadway.AssetKey, 2000, 3000);
				// The second feature shows that the delete removes only the one whose key was
				// posted.
				long other = Insert(kind[1], roadway.AssetKey, 4000, 5000);
				s.Post("DeleteFeature", "RoadwayViewer1", kind[0] + "0|" + key);
				s.Show();
				Assert.Equal("Do you want to delete this " + kind[3] + "?", ((Label)s.Current.FindControl("ConfirmLabel")).Text);
				s.Submit("ConfirmDeleteFeature", "button1");
				Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
				// Reads every key of the kind's table left on the roadway; exactly the second
				// feature must remain.
				Assert.Equal(new[] { other }, Db.Query("SELECT " + kind[2] + " FROM ASSETMANAGEMENT_ROADWAY." + kind[1] + " WHERE COMPKEY = @p0", roadway.AssetKey).Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt64(r[0])).ToArray());
			}
		}
	}
}
