using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

// The preferences belong to the one configured user, whom every test shares: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Roadway.Tests
{
	/// <summary>
	/// The roadway viewer's preferences (opened as the viewer opens them: a child of a caller, with the roadway, the range
	/// in feet, the ROWP, the saved group and the 19 dates) and the viewer's feature groups.
	/// </summary>
	public class ViewerPrefsTests : IDisposable
	{
		private static readonly string Prefs = typeof(ViewerPrefsApplet).FullName;

		/// <summary>The user's roadway preferences (every key RWPreferences names) before the test; they are put back after it.</summary>
		private readonly Dictionary<string, object> before = typeof(RWPreferences).GetFields().Where(f => f.IsLiteral)
			.Select(f => (string)f.GetValue(null)).Distinct().ToDictionary(k => k, Pref);

		public void Dispose()
		{
			foreach (var p in before) User.Configured.Preferences.Set(p.Value, "Welririx8", "Roadway", p.Key);
			User.Configured.Preferences.Save();
		}

		/// <summary>A roadway (2 miles) of a new roadway type with two element types; the keys come back.</summary>
		private static int NewRoadway(out int type, out int elm1, out int elm2)
		{
			type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			elm1 = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE, DESCRIPT) VALUES (@p0, @p1, 'Curb')", type, Session.Unique("E"));
			elm2 = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE, DESCRIPT) VALUES (@p0, @p1, 'Median')", type, Session.Unique("E"));
			int rw = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT.COMP (COMPTYPE, UNITID) VALUES (100, @p0)", Session.Unique("R"));
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROAD (COMPKEY, RWTYPEKEY, STARTFT, RWLENFT) VALUES (@p0, @p1, 0, 10560)", rw, type);
			return rw;
		}

		/// <summary>The preferences dialog as the roadway viewer opens it: a child of a caller (the caller stand-in shows what it returns).</summary>
		private static Session Open(int roadway, double fromFt, double toFt, int group)
		{
			Session s = new Session();
			List<DateTime> dates = Enumerable.Repeat(NullDefault.DateTimeDefault, 19).ToList();
			dates[0] = new DateTime(2024, 5, 1);
			s.Host.Start(typeof(StartCallerApplet).FullName, Prefs, new object[] { roadway, fromFt, toFt, "", group, dates });
			s.Show();
			s.Post("CallRule", "btnCall");
			Assert.IsType<ViewerPrefsApplet>(s.Current);
			return s.Show();
		}

		private static object Pref(string key) { return User.Configured.Preferences.Get("Welririx8", "Roadway", key); }

		private static string Stored(string key)
		{
			var rows = Db.Query("SELECT VALTYPE, PREFVALUE FROM CORE.USERPREF WHERE USERNAME = @p0 AND PREFKEY = @p1", User.Configured.UserName, "Welririx8/Roadway/" + key).Rows;
			return rows.Count == 0 ? null : rows[0]["VALTYPE"] + ":" + rows[0]["PREFVALUE"];
		}

		private static GridState Grid(Session s, string id) { return (GridState)s.Current.GetControlValue(id); }

		[Fact]
		public void PreferencesAreSavedUnderTheViewersKeysAndReadBack()
		{
			int type, elm1, elm2;
			int rw = NewRoadway(out type, out elm1, out elm2);
			string rowp = Session.Unique("P");
			int rowpKey = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY, PARENTKEY) VALUES (@p0, @p1, 1)", rowp, type);
			Session s = Open(rw, 0, 10560, -1);
			ViewerPrefsApplet prefs = (ViewerPrefsApplet)s.Current;
			// Without a saved group every feature type of the roadway's type is listed and checked.
			Assert.Contains("Elements" + elm1, Grid(s, "FeatGrid").SelectedRows.Select(r => (string)r.Key));
			Assert.Contains("Elements" + elm2, Grid(s, "FeatGrid").SelectedRows.Select(r => (string)r.Key));

			// The range in miles: the boxes convert when the unit changes, the typed miles go back in feet.
			s.Submit("ConvertFromUnit", "ddbFromUOM", null, "ddbFromUOM=5280");
			s.Submit("ConvertToUnit", "ddbToUOM", null, "ddbToUOM=5280");
			Assert.Equal(2d, s.Current.GetControlValue("ebRWTo"));
			// The right-of-way position is picked in its popup.
			s.Submit("SelectROWPRule", "ebROWP");
			Assert.IsType<ROWPPopupApplet>(s.Current);
			s.Pick("SelectROWPFromPopup", "RoadwayType." + type, "RoadwayType." + type + "." + rowpKey);
			Assert.Same(prefs, s.Current);
			Assert.Equal(rowp, ((EditBox)s.Current.FindControl("ebROWP")).Text);

			s.Submit("SavePrefsRule", "button1", null, "ebRWFrom=0.5", "ebRWTo=1.5", "ddbRulerUOM=Miles", "ddbBottomRulerUOM=Meters",
				"ddbZoom=1.5", "cbShowRoadway=Y", "cbShowSchematic__shown=1", "ebViewDate=05/02/2024",
				"FeatGrid=Elements" + elm2 + ",Elements" + elm1, "FeatGrid__Elements" + elm2 + "__Order=1", "FeatGrid__Elements" + elm1 + "__Order=2");

			// Back at the caller with the roadway, the range in feet and the view date.
			Assert.IsType<StartCallerApplet>(s.Current);
			Assert.Equal(rw + "; 2640; 7920; " + Converter.CastToString(new DateTime(2024, 5, 2)), s.Current.GetControlValue("lbReturned"));
			Assert.Equal(new DateTime(2024, 5, 2), s.Current.GetStateValue<List<DateTime>>("DateRangesValue")[0]);

			// The preferences, as the viewer reads them, and as stored.
			Assert.Equal("Miles", Pref("UnitOfMeasure"));
			Assert.Equal("Meters", Pref("BottomRulerUOM"));
			Assert.Equal(150d, Pref("ZoomPercent"));
			Assert.Equal(rowpKey, Pref("ROWPKey"));
			Assert.Equal(true, Pref("ShowRoadwayMap"));
			Assert.Equal(false, Pref("ShowSchematic"));
			Assert.Equal("System.String:Miles", Stored("UnitOfMeasure"));
			Assert.Equal("System.Double:150", Stored("ZoomPercent"));
			Assert.Equal("System.Int32:" + rowpKey, Stored("ROWPKey"));
			Assert.Equal("System.Boolean:True", Stored("ShowRoadwayMap"));
			// The features to show: the user's "< Current >" group, in the order given.
			int group = (int)Pref("ViewGroupKey");
			Assert.Equal("System.Int32:" + group, Stored("ViewGroupKey"));
			Assert.Equal(1, Session.Count("RWFEATGRP", "GROUPKEY = @p0 AND GROUPNAME = '< Current >' AND USERKEY = @p1", group, User.Configured.UserKey));
			var features = Db.Query("SELECT FEATTYPE, FEATTYPEKEY, VIEWORDER FROM ASSETMANAGEMENT_ROADWAY.RWGRPFEAT WHERE GROUPKEY = @p0 ORDER BY VIEWORDER", group).Rows
				.Cast<System.Data.DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2]).ToArray();
			Assert.Equal(new[] { "ELEMENT " + elm2 + " 1", "ELEMENT " + elm1 + " 2" }, features);

			// Opened again (with the saved group, as the viewer passes it), the dialog shows what was saved.
			s = Open(rw, 2640, 7920, group);
			Assert.Equal("Miles", ((DropDownBox)s.Current.FindControl("ddbRulerUOM")).DefaultValue);
			Assert.Equal("Meters", ((DropDownBox)s.Current.FindControl("ddbBottomRulerUOM")).DefaultValue);
			Assert.Equal("1.5", ((DropDownExtendedValue)s.Current.GetControlValue("ddbZoom")).DisplayValue);
			Assert.Equal("0.5", ((EditBox)s.Current.FindControl("ebRWFrom")).Text);
			Assert.Equal(rowp, ((EditBox)s.Current.FindControl("ebROWP")).Text);
			Assert.True(((Welririx.UI.Web.Controls.CheckBox)s.Current.FindControl("cbShowRoadway")).Checked);
			GridState grid = Grid(s, "FeatGrid");
			Assert.Equal(new[] { "Elements" + elm2, "Elements" + elm1 }, grid.SelectedRows.Select(r => (string)r.Key).ToArray());
			Assert.Equal(new object[] { 1, 2 }, grid.SelectedRows.Select(r => r.Cells.GetByInternalColumnID("Order").Value).ToArray());
			Assert.Equal("Elements" + elm2, grid.Data.Table.Rows[0]["featID"]);
			// Cancel goes back without saving.
			s.Submit("DefaultCancelRule", "button2", null, "ddbZoom=3");
			Assert.IsType<StartCallerApplet>(s.Current);
			Assert.Equal(150d, Pref("ZoomPercent"));
		}

		[Fact]
		public void ZoomAndRulersAreChecked()
		{
			int type, elm1, elm2;
			int rw = NewRoadway(out type, out elm1, out elm2);
			int dm = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			Session s = Open(rw, 0, 5280, -1);
			// A zoom that is no number, or not above 0, saves nothing (the message asks for a number).
			s.Submit("SavePrefsRule", "button1", null, "ddbZoom=big");
			Assert.IsType<ViewerPrefsApplet>(s.Current);
			Assert.Equal("Zoom must be a numeric value without any unit.", s.Message("ddbZoom"));
			s.Submit("SavePrefsRule", "button1", null, "ddbZoom=0");
			Assert.IsType<ViewerPrefsApplet>(s.Current);
			s.Submit("SavePrefsRule", "button1", null, "ddbZoom=1", "ddbRulerUOM=DM:" + dm, "ddbBottomRulerUOM=DM:" + dm);
			Assert.IsType<ViewerPrefsApplet>(s.Current);
			Assert.Equal("The top ruler and the bottom ruler cannot both show distance markers.", s.Message("ddbRulerUOM"));
		}

		[Fact]
		public void TheInspectionsCanBeLimitedByType()
		{
			int type, elm1, elm2;
			int rw = NewRoadway(out type, out elm1, out elm2);
			string insp = Session.Unique("I");
			Db.Execute("INSERT INTO ASSETMANAGEMENT.ASSETINSPECTION (SRC, INSPTYPE, COMPTYPE, COMMONKEY) VALUES ('A', @p0, 100, 2)", insp);
			Session s = Open(rw, 0, 5280, -1);
			s.Submit("OnLimitedByInspectionTypeRule", "cbLimitedByInspType", null, "cbLimitedByInspType=Y");
			GridState grid = Grid(s, "InspTypeGrid");
			System.Data.DataRow row = grid.Data.Table.Rows.Cast<System.Data.DataRow>().Single(r => (string)r["gcID"] == insp);
			s.Submit("SavePrefsRule", "button1", null, "ddbZoom=1", "cbLimitedByInspType=Y", "InspTypeGrid=" + row["gcPriKey"]);
			Assert.IsType<StartCallerApplet>(s.Current);
			Assert.Equal(true, Pref("ShowLimitedByInspectionType"));
			Assert.Equal("A" + insp + "_100", Pref("InspectionTypesToView"));
			// Opened again, the type is checked and first.
			s = Open(rw, 0, 5280, -1);
			grid = Grid(s, "InspTypeGrid");
			Assert.Equal(insp, grid.SelectedRows.Single().Cells.GetByInternalColumnID("ID").Value);
			Assert.Equal(insp, grid.Data.Table.Rows[0]["gcID"]);
		}

		/// <summary>The feature group editor, with the row (by the grid's row names) of each of these element types.</summary>
		private static Session Editor(out string row1, out string row2, out int elm1, out int elm2)
		{
			int type;
			NewRoadway(out type, out elm1, out elm2);
			Session s = new Session().Start(typeof(FeatureGroupEditorApplet).FullName);
			row1 = Row(s, elm1);
			row2 = Row(s, elm2);
			return s;
		}

		/// <summary>The name of the editor's grid row of an element type (the grid's rows are named by their index).</summary>
		private static string Row(Session s, int elementType)
		{
			return Grid(s, "FeatGrid").Data.Table.Rows.Cast<System.Data.DataRow>().ToList()
				.FindIndex(r => (string)r["featGroup"] == "Elements" && (string)r["featTypeKey"] == elementType.ToString()).ToString();
		}

		private static string[] GroupFeatures(string name)
		{
			return Db.Query("SELECT FEATTYPE, FEATTYPEKEY, VIEWORDER FROM ASSETMANAGEMENT_ROADWAY.RWGRPFEAT JOIN ASSETMANAGEMENT_ROADWAY.RWFEATGRP USING (GROUPKEY) " +
				"WHERE GROUPNAME = @p0 ORDER BY VIEWORDER", name).Rows.Cast<System.Data.DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2]).ToArray();
		}

		[Fact]
		public void AFeatureGroupIsCreatedModifiedAndDeleted()
		{
			string row1, row2;
			int elm1, elm2;
			Session s = Editor(out row1, out row2, out elm1, out elm2);
			string name = Session.Unique("G"), renamed = Session.Unique("G");

			// Created: a global group of two feature types, the second first.
			s.Post("SaveNewGroup", "button1", "Global", "GroupDDB=" + name, "FeatGrid=" + row1 + "," + row2,
				"FeatGrid__" + row1 + "__Order=2", "FeatGrid__" + row2 + "__Order=1");
			Assert.Equal(1, Session.Count("RWFEATGRP", "GROUPNAME = @p0 AND USERKEY = 0", name));
			Assert.Equal(new[] { "ELEMENT " + elm2 + " 1", "ELEMENT " + elm1 + " 2" }, GroupFeatures(name));
			Assert.Contains(((DropDownBox)s.Current.FindControl("GroupDDB")).Items, i => i.Text == name);

			// Chosen again, its features are checked with their orders.
			s.Post("ChangeFeatureGroup", "GroupDDB", null, "GroupDDB=" + name);
			GridState grid = Grid(s, "FeatGrid");
			Assert.Equal(new[] { elm1, elm2 }.OrderBy(x => x), grid.SelectedRows.Select(r => (int)r.Cells.GetByInternalColumnID("featTypeKey").Value).OrderBy(x => x));
			Assert.Equal(2, grid.SelectedRows.Single(r => (int)r.Cells.GetByInternalColumnID("featTypeKey").Value == elm1).Cells.GetByInternalColumnID("Order").Value);

			// Modified: renamed, one feature left, at another place.
			row1 = Row(s, elm1);
			s.Post("ModifyGroup", "button1", null, "GroupDDB=" + renamed, "FeatGrid=" + row1, "FeatGrid__" + row1 + "__Order=7");
			Assert.Equal(0, Session.Count("RWFEATGRP", "GROUPNAME = @p0", name));
			Assert.Equal(new[] { "ELEMENT " + elm1 + " 7" }, GroupFeatures(renamed));

			// Deleted, with its features.
			int key = Converter.CastToInt(Db.Query("SELECT GROUPKEY FROM ASSETMANAGEMENT_ROADWAY.RWFEATGRP WHERE GROUPNAME = @p0", renamed).Rows[0][0]);
			s.Post("ChangeFeatureGroup", "GroupDDB", null, "GroupDDB=" + renamed);
			s.Post("DeleteGroup", "button1", null, "GroupDDB=" + renamed);
			Assert.Equal(0, Session.Count("RWFEATGRP", "GROUPKEY = @p0", key));
			Assert.Equal(0, Session.Count("RWGRPFEAT", "GROUPKEY = @p0", key));
			Assert.DoesNotContain(((DropDownBox)s.Current.FindControl("GroupDDB")).Items, i => i.Text == renamed);
			// Delete with no group chosen deletes nothing and says nothing.
			int messages = s.Host.Messages.Count;
			s.Post("DeleteGroup", "button1", null, "GroupDDB=");
			Assert.Equal(messages, s.Host.Messages.Count);
		}

		[Fact]
		public void AGroupNameIsTakenOnceAndAPersonalGroupIsTheUsers()
		{
			string row1, row2;
			int elm1, elm2;
			Session s = Editor(out row1, out row2, out elm1, out elm2);
			string name = Session.Unique("G");
			s.Post("SaveNewGroup", "button1", "Personal", "GroupDDB=" + name, "FeatGrid=" + row1, "FeatGrid__" + row1 + "__Order=1");
			Assert.Equal(1, Session.Count("RWFEATGRP", "GROUPNAME = @p0 AND USERKEY = @p1", name, User.Configured.UserKey));

			s.Post("SaveNewGroup", "button1", "Global", "GroupDDB=" + name, "FeatGrid=" + row2, "FeatGrid__" + row2 + "__Order=1");
			Assert.Equal("A group of this name exists already.", s.Message("GroupDDB"));
			Assert.Equal(1, Session.Count("RWFEATGRP", "GROUPNAME = @p0", name));
			Assert.Equal(new[] { "ELEMENT " + elm1 + " 1" }, GroupFeatures(name));
		}

		[Fact]
		public void TheEditorsGroupsReachThePreferences()
		{
			int type, elm1, elm2;
			int rw = NewRoadway(out type, out elm1, out elm2);
			Session s = Open(rw, 0, 5280, -1);
			s.Submit("EditGroupsRule", "Button1");
			Assert.IsType<FeatureGroupEditorApplet>(s.Current);
			s.Show();
			string row = Row(s, elm2);
			string name = Session.Unique("G");
			s.Post("SaveNewGroup", "button1", "Personal", "GroupDDB=" + name, "FeatGrid=" + row, "FeatGrid__" + row + "__Order=1");
			s.Post("CloseRule", "button3");
			Assert.IsType<ViewerPrefsApplet>(s.Current);
			DropDownItem item = ((DropDownBox)s.Current.FindControl("GroupDDB")).Items.Single(i => i.Text == name);

			// Starting from the new group checks its feature only.
			s.Submit("ChangeFeatureGroup", "GroupDDB", null, "GroupDDB=" + item.Value);
			Assert.Equal(new[] { "Elements" + elm2 }, Grid(s, "FeatGrid").SelectedRows.Select(r => (string)r.Key).ToArray());
		}
	}
}
