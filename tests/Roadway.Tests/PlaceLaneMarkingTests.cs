/*
 * Opens the roadway viewer through a test Session, posts row and feature commands that open the
 * lane, marking, element or attribute dialogs, and submits their save rules with typed fields. It
 * then checks the viewer's model and the ASSETMANAGEMENT_ROADWAY rows. Each test creates its own
 * roadway type, right of way position and feature types, through NewRoadway or inline inserts. The
 * class keeps the user's UnitOfMeasure and LaneWidthUOM preferences in fields, sets distances to
 * feet in the constructor and restores both in Dispose, which xUnit calls after each test. A
 * dialog keeps its fields between submits, so later submits send only what changes.
 */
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
		/// <summary>
		/// Field initialisers run before the constructor body, so these hold the preferences as
		/// they were before it sets feet; xUnit builds a fresh instance per test, so each test
		/// restores its own starting values.
		/// </summary>
		private readonly object unit = Pref("UnitOfMeasure"), width = Pref("LaneWidthUOM");

		/// <summary>The dialogs show distances in the unit of the user's preference: feet here; put back after the test.</summary>
		public PlaceLaneMarkingTests() { User.Configured.Preferences.Set("Feet", "Welririx8", "Roadway", "UnitOfMeasure"); }

		public void Dispose()
		{
			User.Configured.Preferences.Set(unit, "Welririx8", "Roadway", "UnitOfMeasure");
			// LaneWidthUOM is not set by the constructor but is restored too, so a change of it
			// during a test is undone.
			User.Configured.Preferences.Set(width, "Welririx8", "Roadway", "LaneWidthUOM");
		}

		private static object Pref(string key) { return User.Configured.Preferences.Get("Welririx8", "Roadway", key); }

		/// <summary>A roadway 10000 ft long of a new roadway type with the right of way position LEFT, a lane type and a marking type (row ids come back).</summary>
		private static IRoadway NewRoadway(out string lanes, out string markings, string valueRequired = "N", string validationList = "")
		{
			int type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY) VALUES ('LEFT', @p0)", type);
			// The validation list's TABLEKEY is looked up by COMMONID; with no matching row
			// FirstOrDefault yields null and 0 is stored as VALLIST.
			object list = Db.Query("SELECT TABLEKEY FROM METADATA.TBLDEFN WHERE COMMONID = @p0", validationList).Rows.Cast<System.Data.DataRow>().Select(r => r[0]).FirstOrDefault() ?? 0;
			// Both feature types belong to the new roadway type and share its value rule and list;
			// the out strings pair the type prefix with the new key, the way the viewer names its
			// rows.
			lanes = "LaneType." + Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWLANETYPE (RWTYPEKEY, CODE, ATTACHMETH, VALREQ, VALLIST) VALUES (@p0, 'THRU', 'E', @p1, @p2)", type, valueRequired, list);
			markings = "MarkingType." + Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWMRKTYPE (RWTYPEKEY, CODE, ATTACHMETH, VALREQ, VALLIST) VALUES (@p0, 'STRIPE', 'E', @p1, @p2)", type, valueRequired, list);
			// No start distance is set; the tests read its end as 10000 ft, so 1000 to 3000 ft
			// from the end is saved as 7000 to 9000.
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

		/// <summary>
		/// Reads the viewer control on the current page, so it is called only after a save has
		/// returned the session to the viewer.
		/// </summary>
		private static LinearViewerModel Viewer(Session s) { return ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model; }

		/// <summary>The features of a row the viewer shows: "id from-to".</summary>
		private static string[] Shown(Session s, string row)
		{
			return Viewer(s).Features.Where(f => f.RowId == row).Select(f => f.Id + " " + f.From + "-" + f.To).ToArray();
		}

		/// <summary>Runs a row's menu command (AddFeature) or a feature's (EditFeature) and shows the dialog it opens.</summary>
		private static Session Menu(Session s, string rule, string row, string feature = "")
		{
			// With the default empty feature key the argument asks for a new feature of the row's
			// type; a key names the feature to edit.
			s.Post(rule, "RoadwayViewer1", row + "|" + feature);
			return s.Show();
		}

		[Fact]
		public void PlaceAndEditALane()
		{
			string lanes, markings;
			IRoadway roadway = NewRoadway(out lanes, out markings);
			int type = roadway.RoadwayDefinition.RoadwayTypeKey;
			Session s = Menu(OpenViewer(roadway), "AddFeature", lanes);
			Assert.IsType<CreateLaneApplet>(s.Current);
			// The right-of-way position is picked in its popup.
			s.Submit("PopupROWPSelector", "ebROWP");
			// The picked node id is the roadway type's node id followed by the key of LEFT, this
			// type's only position.
			s.Pick("SelectROWPFromPopup", "RoadwayType." + type, "RoadwayType." + type + "." + Db.Query("SELECT ROWPKEY FROM ASSETMANAGEMENT_ROADWAY.RWROWP WHERE RWTYPEKEY = @p0", type).Rows[0][0]);
			Assert.Equal("LEFT", s.Current.FindControl<EditBox>("ebROWP").Text);
			// Widths 12 and 10 end up in STARTWFT and ENDWFT unchanged, and BUS is accepted
			// because the type has no validation list.
			s.Submit("CreateLaneSaveRule", "button1", null, "distStartBox=100", "distEndBox=2000", "ebStartWidth=12", "ebEndWidth=10", "ebValue=BUS");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			int lane = (int)Db.Query("SELECT LANEKEY FROM ASSETMANAGEMENT_ROADWAY.RWLN WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0];
			Assert.Equal(new[] { lane + " 100-2000" }, Shown(s, lanes));
			Assert.Equal(1, Session.Count("RWLN", "LANEKEY = @p0 AND STARTWFT = 12 AND ENDWFT = 10 AND CHARVALUE = 'BUS' AND ROWP > 1", lane));

			// Edited: the end moves; the start width, converted to metres, is then typed in metres.
			Menu(s, "EditFeature", lanes, lane.ToString());
			Assert.Equal("100", s.Current.FindControl<EditBox>("distStartBox").Text);
			// Choosing metres passes 3.280839895 feet per metre, converting the shown width: 12 /
			// 3.280839895 = 3.6576.
			s.Submit("ConvertLaneStart", "ddbStartWidth", null, "ddbStartWidth=3.280839895");
			Assert.Equal(3.6576d, s.Current.GetControlValue("ebStartWidth"));
			// The width 4 is taken in metres and saved in feet, 4 × 3.280839895 ≈ 13.1234, while
			// the end width stays 10 and the end moves to 3000 ft.
			s.Submit("CreateLaneSaveRule", "button1", null, "distEndBox=3000", "ebStartWidth=4");
			Assert.Equal(new[] { lane + " 100-3000" }, Shown(s, lanes));
			Assert.Equal(1, Session.Count("RWLN", "LANEKEY = @p0 AND ABS(STARTWFT - 13.1234) < 0.001 AND ENDWFT = 10", lane));
		}

		[Fact]
		public void PlaceAMarkingWithItsValuePickedFromTheListAndEditIt()
		{
			string lanes, markings;
			IRoadway roadway = NewRoadway(out lanes, out markings, validationList: "MARKCOLOR");
			Session s = Menu(OpenViewer(roadway), "AddFeature", markings);
			// With MARKCOLOR as the list, BLU is refused beside the value box and nothing is
			// saved.
			s.Submit("CreateMarkingSaveRule", "button1", null, "distStartBox=500", "distEndBox=9000", "ebValue=BLU");
			Assert.Equal("Not a code of MARKCOLOR.", s.Message("ebValue"));
			Assert.Equal(0, Session.Count("RWMRK", "COMPKEY = @p0", roadway.AssetKey));

			// The value box's popup opens the system search applet; picking YEL's code key on its
			// grid returns to the marking dialog with the code filled in.
			s.Submit("ValidationTablePopup", "ebValue");
			Assert.IsType<Welririx.Search.SystemPopupSearchApplet>(s.Current);
			s.Show().Post("OnPick", "gRows", Db.Query("SELECT CODEKEY FROM METADATA.CODEVALUE WHERE TABLEID = 'MARKCOLOR' AND CODE = 'YEL'").Rows[0][0].ToString());
			Assert.Equal("YEL", s.Current.FindControl<EditBox>("ebValue").Text);
			// No fields are sent: 500, 9000 and YEL are still in the dialog.
			s.Submit("CreateMarkingSaveRule", "button1");
			int marking = (int)Db.Query("SELECT MRKKEY FROM ASSETMANAGEMENT_ROADWAY.RWMRK WHERE COMPKEY = @p0 AND CHARVALUE = 'YEL'", roadway.AssetKey).Rows[0][0];
			Assert.Equal(new[] { marking + " 500-9000" }, Shown(s, markings));

			Menu(s, "EditFeature", markings, marking.ToString());
			// Only the start and the value change; the end keeps 9000.
			s.Submit("CreateMarkingSaveRule", "button1", null, "distStartBox=1000", "ebValue=WHT");
			Assert.Equal(new[] { marking + " 1000-9000" }, Shown(s, markings));
			Assert.Equal(1, Session.Count("RWMRK", "MRKKEY = @p0 AND CHARVALUE = 'WHT'", marking));
		}

		/// <summary>Each refusal of either dialog (of a feature type whose value is required) shows its message and saves nothing.</summary>
		[Theory]
		[InlineData("LaneType", "CreateLaneSaveRule", "RWLN", "LANETYPEKEY")]
		[InlineData("MarkingType", "CreateMarkingSaveRule", "RWMRK", "MRKTYPEKEY")]
		public void WhatADialogRefusesIsNotSaved(string kind, string save, string table, string typeColumn)
		{
			string lanes, markings;
			IRoadway roadway = NewRoadway(out lanes, out markings, valueRequired: "Y");
			// RIGHT is created for a second, unrelated roadway type, so it exists but is not a
			// position of this roadway's type.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY) VALUES ('RIGHT', @p0)", Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT")));
			string row = kind == "LaneType" ? lanes : markings;
			Session s = Menu(OpenViewer(roadway), "AddFeature", row);

			// 10500 lies past the 10000 ft roadway; the message is shown beside the end box, not
			// the start box.
			s.Submit(save, "button1", null, "distStartBox=10500", "distEndBox=0", "ebValue=X");
			Assert.Equal("The distance is not on the roadway.", s.Message("distEndBox"));
			// Running backwards is refused; the value X from the previous submit stays in the
			// dialog.
			s.Submit(save, "button1", null, "distStartBox=3000", "distEndBox=2000");
			Assert.Equal("The end must not come before the start.", s.Message("distEndBox"));
			s.Submit(save, "button1", null, "distStartBox=1000", "distEndBox=2000", "ebROWP=RIGHT");
			Assert.Equal("No such right of way position for this roadway's type.", s.Message("ebROWP"));
			// LEFT clears the position refusal, and the emptied value then meets the
			// required-value rule.
			s.Submit(save, "button1", null, "ebROWP=LEFT", "ebValue=");
			Assert.Equal("A value is required.", s.Message("ebValue"));
			Assert.Equal(0, Session.Count(table, "COMPKEY = @p0", roadway.AssetKey));
			// One of the type placed over the same stretch before takes it.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY." + table + " (COMPKEY, " + typeColumn + ", DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, 1000, 2000)", roadway.AssetKey, row.Split('.')[1]);
			// The row inserted above, whose type key comes from the part of the row id after the
			// dot, takes 1000-2000; the message sits beside ebMRKtypeCode for both kinds, and the
			// count of 1 is that row alone.
			s.Submit(save, "button1", null, "ebValue=X");
			Assert.EndsWith("of this type is already placed there.", s.Message("ebMRKtypeCode"));
			Assert.Equal(1, Session.Count(table, "COMPKEY = @p0", roadway.AssetKey));
		}

		/// <summary>
		/// A place given from the roadway's end, after the reference point (the middle of a marking), or from a mile post
		/// placed at 2000 ft is saved in feet from the roadway's start.
		/// </summary>
		[Fact]
		public void PlacesFromTheRoadwaysEndTheReferencePointOrAMilePostAreSavedInFeet()
		{
			string lanes, markings;
			IRoadway roadway = NewRoadway(out lanes, out markings);
			int mileType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			long milePost = Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDM (DMTYPEKEY, NAME) VALUES (@p0, 'MP1')", mileType);
			// The mile post is a point at 2000 ft, DISTFROMFT equal to DISTTOFT, and its type
			// counts in miles.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, @p2, 2000, 2000)", roadway.AssetKey, mileType, milePost);
			Session s = Menu(OpenViewer(roadway), "AddFeature", markings);
			// RE measures from the end: 10000 - 3000 = 7000 and 10000 - 1000 = 9000.
			s.Submit("CreateMarkingSaveRule", "button1", null, "ddbMeasFrom=RE", "distStartBox=1000", "distEndBox=3000");
			int marking = (int)Db.Query("SELECT MRKKEY FROM ASSETMANAGEMENT_ROADWAY.RWMRK WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0];
			Assert.Equal(new[] { marking + " 7000-9000" }, Shown(s, markings));

			s.Post("SetReferencePoint", "RoadwayViewer1", markings + "|" + marking);
			// M takes the middle of the 7000-9000 marking, 8000 ft, as the reference point.
			s.Show().Submit("SelectRefPoint", "button1", null, "RefPointArray=M");
			Menu(s, "AddFeature", lanes);
			// RPTE measures from the reference point: 8000 + 100 = 8100 and 8000 + 600 = 8600.
			s.Submit("CreateLaneSaveRule", "button1", null, "ddbMeasFrom=RPTE", "distStartBox=100", "distEndBox=600");
			Menu(s, "AddFeature", lanes);
			// Both unit boxes pick the mile post, so 0.5 and 1 mile count from its 2000 ft: 2000 +
			// 2640 = 4640 and 2000 + 5280 = 7280.
			s.Submit("ConvertFromUnit", "ddbFromUOM", null, "ddbFromUOM=DM:" + milePost);
			s.Submit("ConvertToUnit", "ddbToUOM", null, "ddbToUOM=DM:" + milePost);
			s.Submit("CreateLaneSaveRule", "button1", null, "distStartBox=0.5", "distEndBox=1");
			// Only the from-to parts are compared, sorted as strings, so the order in which the
			// viewer lists the lanes does not matter.
			Assert.Equal(new[] { "4640-7280", "8100-8600" }, Shown(s, lanes).Select(f => f.Split(' ')[1]).OrderBy(f => f).ToArray());
		}

		/// <summary>
		/// With a distance marker type that has no markers as the unit, each place dialog shows and takes feet; on a roadway
		/// from 1000 to 11000 ft, 1000 to 3000 ft from its end is 8000 to 10000 ft.
		/// </summary>
		[Theory]
		[InlineData("LaneType", "RWLANETYPE", "CreateLaneSaveRule")]
		[InlineData("MarkingType", "RWMRKTYPE", "CreateMarkingSaveRule")]
		[InlineData("ElementType", "RWELMTYPE", "CreateElementSaveRule")]
		[InlineData("AttributeType", "RWATTTYPE", "CreateAttributeSaveRule")]
		public void ADialogWithAMarkerTypeOfNoMarkersAsTheUnitPlacesInFeetFromTheStartOrTheEnd(string kind, string table, string save)
		{
			int type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			// Every kind's type table takes these columns, so one insert serves all four dialogs;
			// the row id is the kind and the new key.
			string row = kind + "." + Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY." + table + " (RWTYPEKEY, CODE, ATTACHMETH) VALUES (@p0, 'X', 'E')", type);
			IRoadway roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), RoadwayLengthInFeet = 10000, StartDistanceFeet = 1000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = type;
			roadway.AssetType.AssetType = 100;
			roadway.Add();
			int markerType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			// The distance unit becomes the new marker type, which has no RWDM rows; Dispose
			// restores the value captured before the constructor ran.
			User.Configured.Preferences.Set("DM:" + markerType, "Welririx8", "Roadway", "UnitOfMeasure");
			Session s = Menu(OpenViewer(roadway), "AddFeature", row);
			// Stored as typed, not shifted by the 1000 ft start.
			s.Submit(save, "button1", null, "distStartBox=1500", "distEndBox=2500", "ebValue=X");
			// The first save returned to the viewer, so Add runs again for the placement measured
			// from the end.
			Menu(s, "AddFeature", row);
			s.Submit(save, "button1", null, "ddbMeasFrom=RE", "distStartBox=1000", "distEndBox=3000", "ebValue=Y");
			// As strings "1500-2500" sorts before "8000-10000", whatever order the viewer lists
			// them in.
			Assert.Equal(new[] { "1500-2500", "8000-10000" }, Shown(s, row).Select(f => f.Split(' ')[1]).OrderBy(f => f).ToArray());
		}
	}
}
