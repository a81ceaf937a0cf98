/*
 * Tests roadway service inspections end to end: creating them from the roadway viewer, editing
 * them, adding an observation, completing them, finding them in the lookup, deleting them, and
 * reading their type's instructions. xUnit builds a new instance for each test, so the constructor
 * gives every test its own roadway, CURB element, right-of-way position, inspection type,
 * observation and severity. The viewer preferences are captured when the instance is built, and
 * Dispose writes them back after the test. Inspection adds inspections directly, Viewer sets the
 * preferences and opens the viewer, and Shown, Number and Found read the results back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>
	/// Roadway service inspections: created from the roadway viewer with their observations, viewed and updated (from the
	/// viewer and the lookup), looked up, and their type's instructions read.
	/// </summary>
	public class ServiceInspectionTests : IDisposable
	{
		/// <summary>The viewer preferences the tests set; put back after each test.</summary>
		private static readonly string[] Keys = { "ViewGroupKey", "ShowIncompleteInspection", "ShowCompletedInspection", "ShowLimitedByInspectionType", "InspectionTypesToView", "ShowInspSchedules", "ShowAttachInspection" };
		/// <summary>
		/// Field initializers run before the constructor and before any test changes a preference,
		/// so these are the user's values from before the test.
		/// </summary>
		private readonly Dictionary<string, object> before = Keys.ToDictionary(k => k, k => User.Configured.Preferences.Get("Welririx8", "Roadway", k));

		/// <summary>
		/// Writes back every captured value, including ones that were null before the test.
		/// </summary>
		public void Dispose() { foreach (var p in before) User.Configured.Preferences.Set(p.Value, "Welririx8", "Roadway", p.Key); }

		private readonly int roadwayType, curb, rowp, observation, severity, element;
		/// <summary>
		/// A unique inspection type code, so lookups filtered by type find only this test's
		/// inspections.
		/// </summary>
		private readonly string type = Session.Unique("I");
		private readonly IRoadway roadway;

		/// <summary>
		/// A roadway 10000 ft long with a CURB element (1000-2000 ft) and a right-of-way position LEFT; an inspection type with
		/// its instructions, the observation CRACK and its severity HIGH.
		/// </summary>
		public ServiceInspectionTests()
		{
			roadwayType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			curb = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE) VALUES (@p0, 'CURB')", roadwayType);
			// Right-of-way position LEFT under this roadway type. The pick tests select it by the
			// path RoadwayType.{type}.{rowp}.
			rowp = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY, PARENTKEY) VALUES ('LEFT', @p0, 1)", roadwayType);
			roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = roadwayType;
			roadway.AssetType.AssetType = 100;
			roadway.Add();
			// Dated two days back, so the element is in force when the observation search runs.
			element = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELM (COMPKEY, ELMTYPEKEY, DISTFROMFT, DISTTOFT, CHARVALUE, EFFDTTM) VALUES (@p0, @p1, 1000, 2000, 'CONC', @p2)",
				roadway.AssetKey, curb, DateTime.Today.AddDays(-2));
			// The INSTRUCT text is what the info button test expects to see.
			int typeKey = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWINSPTYPE (INSPTYPE, DESCRIPT, INSTRUCT) VALUES (@p0, 'Pavement', 'Walk the whole roadway.')", type);
			observation = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWINSPOBSDEF (INSPTYPEKEY, OBSCODE) VALUES (@p0, 'CRACK')", typeKey);
			// The severity hangs off the observation's key, the same chain the observation test
			// walks through.
			severity = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWINSPOBSSEV (OBSDEFKEY, SEVCODE) VALUES (@p0, 'HIGH')", observation);
		}

		/// <summary>An inspection of the type on the roadway, added as the create applet adds it.</summary>
		private RoadwayServiceInspection Inspection(DateTime scheduled)
		{
			RoadwayServiceInspection inspection = new RoadwayServiceInspection { ScheduledDateTime = scheduled };
			inspection.Asset.AssetKey = roadway.AssetKey;
			inspection.InspectionType.InspectionType = type;
			// Loads the type by the code set just above, before Add runs.
			inspection.InspectionType.LoadByID();
			// Asserting success here makes a failed setup fail at this point rather than in a
			// later assertion.
			Assert.True(inspection.Add().IsSuccess);
			return inspection;
		}

		/// <summary>The roadway viewer, showing only the inspections (open and completed) of the test's type.</summary>
		private Session Viewer()
		{
			// A feature group with user key 0 that holds only the INSP feature type, at view order
			// 1.
			int group = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWFEATGRP (GROUPNAME, USERKEY) VALUES (@p0, 0)", Session.Unique("G"));
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWGRPFEAT (GROUPKEY, FEATTYPE, VIEWORDER) VALUES (@p0, 'INSP', 1)", group);
			var prefs = new Dictionary<string, object> { { "ViewGroupKey", group }, { "ShowIncompleteInspection", true }, { "ShowCompletedInspection", true },
				{ "ShowLimitedByInspectionType", true }, { "InspectionTypesToView", "S" + type + "_100" }, { "ShowInspSchedules", false }, { "ShowAttachInspection", false } };
			foreach (var p in prefs) User.Configured.Preferences.Set(p.Value, "Welririx8", "Roadway", p.Key);
			Session s = new Session();
			// The viewer starts with the roadway's asset key, and Show renders it.
			s.Host.Start(typeof(RoadwayInfoViewerApplet).FullName, roadway.AssetKey);
			return s.Show();
		}

		/// <summary>The inspections on the viewer's row of roadway inspections: "number from-to".</summary>
		private static string[] Shown(Session s)
		{
			// Keeps only the features on the row with ID ServInspType.100, the row of roadway
			// service inspections.
			return ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model.Features.Where(f => f.RowId == "ServInspType.100")
				.Select(f => f.Id + " " + f.From + "-" + f.To).ToArray();
		}

		private static int Number(string id)
		{
			// Takes the highest inspection key on the roadway's unit ID. With no inspection, MAX
			// gives null, which the last test expects to read as 0.
			return Converter.CastToInt(Db.Query("SELECT MAX(INSPKEY) FROM ASSETMANAGEMENT_ROADWAY.RWSERVINSP JOIN ASSETMANAGEMENT.COMP USING (COMPKEY) WHERE UNITID = @p0", id).Rows[0][0]);
		}

		[Fact]
		public void CreateAnInspectionFromTheViewer()
		{
			Session s = Viewer();
			Assert.Empty(Shown(s));
			s.Post("OnCreateServiceInsp", "ActionBtn");
			Assert.IsType<RWCreateServiceInspApplet>(s.Show().Current);
			// The type and scheduled date are sent together with the request that opens the ROWP
			// popup.
			s.Submit("ROWPPopupSearch", "ebROWP", null, "inspTypeEditBox=" + type, "scheduledDateEditBox=2024-06-03");
			// Picks the LEFT position by its tree path under the roadway type.
			s.Pick("SelectROWPFromPopup", "RoadwayType." + roadwayType, "RoadwayType." + roadwayType + "." + rowp);
			Assert.Equal("LEFT", s.Current.FindControl<EditBox>("ebROWP").Text);
			s.Submit("SaveInspectionRule", "saveButton");

			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			int number = Number(roadway.ID);
			// The saved inspection carries the picked position and the scheduled date, and has no
			// completion date.
			Assert.Equal(1, Session.Count("RWSERVINSP", "INSPKEY = @p0 AND ROWPKEY = @p1 AND SCHEDDTTM = '2024-06-03' AND COMPLETEDDTTM IS NULL", number, rowp));
			// The new inspection is drawn across the whole roadway, 0-10000.
			Assert.Equal(new[] { number + " 0-10000" }, Shown(s));
		}
	
		[Fact]
		public void ViewAndUpdateAnInspectionFromTheViewer()
		{
			RoadwayServiceInspection inspection = Inspection(new DateTime(2024, 6, 3));
			Session s = Viewer();
			// The feature argument is the viewer row ID and the inspection number, joined by "|".
			s.Post("EditFeature", "RoadwayViewer1", "ServInspType.100|" + inspection.InspectionNumber);
			Assert.IsType<RWUpdateServiceInspApplet>(s.Show().Current);
			Assert.Equal(type, s.Current.FindControl<EditBox>("inspTypeEditBox").Text);
			Assert.Equal("2024-06-03 00:00", s.Current.FindControl<EditBox>("scheduledDateEditBox").Text);
			// Switches to the comments tab before the comments box is posted.
			s.Post("SwapRule_Comments", "InspTabs", "tpComments");
			s.Submit("ROWPPopupSearch", "ebROWP", null, "HTMLComments1=Two potholes");
			s.Pick("SelectROWPFromPopup", "RoadwayType." + roadwayType, "RoadwayType." + roadwayType + "." + rowp);
			s.Submit("UpdateInspectionRule", "btnSave");

			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			Assert.Equal(1, Session.Count("RWSERVINSP", "INSPKEY = @p0 AND ROWPKEY = @p1 AND COMMENTS = 'Two potholes'", inspection.InspectionNumber, rowp));
		}

		[Fact]
		public void AnObservationIsSavedWithItsFeatureAndSeverity()
		{
			Session s = new Session();
			s.Host.Start(typeof(RWCreateServiceInspApplet).FullName, roadway.AssetKey);
			s.Show().Submit("NewItemOnGrid", "btnAddObservation", null, "inspTypeEditBox=" + type);
			s.Show().Submit("ObsSearchRule", "ebObservation");
			// The observation is chosen by its key in the search grid.
			s.Show().Post("ObsSelectRule", "gdSearch", observation.ToString());
			s.Submit("SeveritySearchRule", "ebSeverity");
			// The same select rule picks the severity from the severity search.
			s.Show().Post("ObsSelectRule", "gdSearch", severity.ToString());
			s.Submit("PopupFeatures", "ebFeatureType", null, "ddbFeature=Element");
			s.Show().Submit("PerformSearch", "btnSearch");
			// The element is chosen by its RWELM key, so FEATKEY later holds that key.
			s.Post("SearchReturnRowsRule", "gdSearch", element.ToString());
			// Picking the element fills the feature type and value boxes with CURB and CONC.
			Assert.Equal(new[] { "CRACK", "HIGH", "CURB", "CONC" }, new[] { "ebObservation", "ebSeverity", "ebFeatureType", "ebFeatureValue" }.Select(b => s.Current.FindControl<EditBox>(b).Text).ToArray());
			// OK returns to the create page, and the observation is saved only with the
			// inspection.
			s.Submit("ObsInfoOKRule", "btnOK");
			Assert.Equal("RWCreateServiceInspection.aspx", s.Current.Page.ViewPage);
			s.Submit("SaveInspectionRule", "saveButton");

			Assert.Equal(1, Session.Count("RWSERVINSPOBS", "INSPKEY = @p0 AND OBSDEFKEY = @p1 AND SEVKEY = @p2 AND FEATTYPE = 'Element' AND FEATKEY = @p3",
				Number(roadway.ID), observation, severity, element));
		}

		[Fact]
		public void CompletingAnInspectionEndsItAsAnOpenItem()
		{
			RoadwayServiceInspection inspection = Inspection(new DateTime(2024, 6, 3));
			// The reverse tool counts the open inspection as an open item.
			Session tool = new Session().Start("Welririx.AssetManagement.Roadway.ReverseRoadwayToolApplet");
			tool.Submit("RuleReverseRoadway", "button1", null, "ebRoadway=" + roadway.ID);
			Assert.Equal("Open inspections: 1", tool.Show().Current.FindControl<Label>("InspCount").Text);

			Session s = new Session();
			s.Host.Start(typeof(RWUpdateServiceInspApplet).FullName, inspection.InspectionNumber);
			// Completing sets the completion date, so the inspection no longer counts as open.
			s.Show().Submit("CompleteInspectionRule", "btnComplete");
			Assert.Equal(1, Session.Count("RWSERVINSP", "INSPKEY = @p0 AND COMPLETEDDTTM IS NOT NULL", inspection.InspectionNumber));

			tool = new Session().Start("Welririx.AssetManagement.Roadway.ReverseRoadwayToolApplet");
			// No open items now: the tool reverses the roadway at once and closes.
			tool.Submit("RuleReverseRoadway", "button1", null, "ebRoadway=" + roadway.ID);
			// With no open items, no popup appears, and the session has no current applet after
			// the reverse.
			Assert.Null(tool.Current);
		}

		private static Session Lookup() { return new Session().Start(typeof(RWLookupServiceInspApplet).FullName); }

		/// <summary>The numbers of the inspections the lookup found.</summary>
		private static int[] Found(Session s) { return s.Comp<IEnumerable<object>>("SearchResults").Cast<IAssetInspection>().Select(i => i.InspectionNumber).ToArray(); }

		[Fact]
		public void LookUpInspectionsOpenOneAndDeleteOne()
		{
			RoadwayServiceInspection first = Inspection(new DateTime(2024, 6, 3)), second = Inspection(new DateTime(2024, 6, 4));
			Session s = Lookup();
			s.Submit("PerformSearch", "btnSearch", null, "inspTypeEditBox=" + type, "acAsset=" + roadway.ID);
			// Both inspections come back in creation order.
			Assert.Equal(new[] { first.InspectionNumber, second.InspectionNumber }, Found(s));

			s.Post("OpenInspectionRule", "gLookupInsp", first.InspectionNumber.ToString());
			Assert.Equal(first.InspectionNumber, s.Show().Comp<IRoadwayServiceInspection>("ServiceInsp").InspectionNumber);
			// Closing the opened inspection returns to the lookup with its results.
			s.Post("DefaultCloseRule", "btnClose");
			s.Post("DeleteInspectionRule", "gLookupInsp", second.InspectionNumber.ToString());
			Assert.Equal(new[] { first.InspectionNumber }, Found(s));
			Assert.Equal(0, Session.Count("RWSERVINSP", "INSPKEY = @p0", second.InspectionNumber));
			// Deleting also removes the matching row in the asset inspection table.
			Assert.Equal(0, Converter.CastToInt(Db.Query("SELECT COUNT(*) FROM ASSETMANAGEMENT.ASSETINSPECTION WHERE INSPKEY = @p0", second.InspectionNumber).Rows[0][0]));
		}

		[Fact]
		public void TheLookupFindsTheInspectionsScheduledOrCompletedInTheRangeToTheEndOfItsLastDay()
		{
			RoadwayServiceInspection june = Inspection(new DateTime(2024, 6, 3, 9, 0, 0)), july = Inspection(new DateTime(2024, 7, 1));
			july.CompletedDateTime = new DateTime(2024, 7, 12, 10, 30, 0);
			july.Update();
			Session s = Lookup();
			// The range ends on the first inspection's day, and that inspection is scheduled at
			// 9:00, so the range must include the whole of its last day.
			s.Submit("PerformSearch", "btnSearch", null, "inspTypeEditBox=" + type, "ebSchedFrom=2024-06-01", "ebSchedTo=2024-06-03");
			Assert.Equal(new[] { june.InspectionNumber }, Found(s));
			// The scheduled boxes are cleared, so only the completion range applies. The second
			// inspection completed at 10:30 on the one day in that range.
			s.Submit("PerformSearch", "btnSearch", null, "inspTypeEditBox=" + type, "ebSchedFrom=", "ebSchedTo=", "ebCompFrom=2024-07-12", "ebCompTo=2024-07-12");
			Assert.Equal(new[] { july.InspectionNumber }, Found(s));
		}

		[Fact]
		public void TheInfoButtonShowsTheTypesInstructions()
		{
			Session s = new Session();
			s.Host.Start(typeof(RWCreateServiceInspApplet).FullName, roadway.AssetKey);
			s.Show().Submit("InfoButtonRule", "infoButton", null, "inspTypeEditBox=" + type);
			Assert.IsType<RWOpenInstructionApplet>(s.Current);
			Assert.Equal("Walk the whole roadway.", s.Show().Current.FindControl<Label>("lbInstructions").Text);
			// Closing the instructions returns to the create applet.
			s.Post("CloseRule", "btnClose");
			Assert.IsType<RWCreateServiceInspApplet>(s.Current);
		}

		[Fact]
		public void AnInspectionIsNotSavedWithoutAKnownType()
		{
			Session s = new Session();
			s.Host.Start(typeof(RWCreateServiceInspApplet).FullName, roadway.AssetKey);
			// An empty type gives the ValueRequired message.
			s.Show().Submit("SaveInspectionRule", "saveButton", null, "inspTypeEditBox=");
			Assert.Equal(ServerApp.Strings.LoadLocalString("ValueRequired", null), s.Message("inspTypeEditBox"));
			// An unknown code gives a message that includes the code.
			s.Submit("SaveInspectionRule", "saveButton", null, "inspTypeEditBox=" + type + "X");
			Assert.Equal(ServerApp.Strings.LoadLocalString("ServInsp_NoSuchType", null, type + "X"), s.Message("inspTypeEditBox"));
			Assert.IsType<RWCreateServiceInspApplet>(s.Current);
			// The applet stays open, and no inspection was saved for the roadway.
			Assert.Equal(0, Number(roadway.ID));
		}
	}
}
