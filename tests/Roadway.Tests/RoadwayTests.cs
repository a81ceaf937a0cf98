using System;
using System.Linq;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>Roadways: creating and editing one, the roadway lookup and what it does with a found roadway, picking one.</summary>
	public class RoadwayTests
	{
		/// <summary>
		/// Inserts a type row with a fresh name and returns the key the insert gives back.
		/// </summary>
		private static int NewType() { return (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT")); }

		/// <summary>Creates a roadway through the create dialog from the start page (lengths in feet); returns the dialog's roadway.</summary>
		private static IRoadway Create(string id, int type, double startFt, double lengthFt)
		{
			// The component is taken before the submit because finishing switches Current to
			// another applet, and Comp afterwards would look in that applet's list.
			Session s = new Session().Start(typeof(CreateRoadwayApplet).FullName);
			IRoadway roadway = s.Comp<IRoadway>("Roadway");
			// No unit fields are posted here, so Submit fills each unit drop-down with the choice
			// it shows: its value, else its default, else its first item.
			s.Submit("OnFinishCreateRoadway", "btnFinish", null, "RWID=" + id, "RWType=" + type, "ebRoadwayStart=" + startFt, "LineageLow=" + lengthFt);
			return roadway;
		}

		private static Session Lookup()
		{
			return new Session().Start(typeof(LookupRoadwayApplet).FullName);
		}

		/// <summary>The ID and feet of each row of the lookup's grid.</summary>
		private static string[] Rows(Session s)
		{
			GridState grid = (GridState)s.Current.GetControlValue("gdSearch");
			// One string per row, for example "L1A2B3C 2000-3000".
			return grid.Data.Table.Rows.Cast<System.Data.DataRow>().Select(r => r["Roadway.ID"] + " " + r["fromFt"] + "-" + r["toFt"]).ToArray();
		}

		[Fact]
		public void CreateARoadway()
		{
			int type = NewType();
			string id = Session.Unique("R");
			Session s = new Session().Start(typeof(CreateRoadwayApplet).FullName);
			// The start is 0.5 in unit 5280, which is 0.5 × 5280 = 2640 ft. The length is 2 in
			// unit 5280, which is 10560 ft. Direction 2 is stored as code N, as the checks below
			// show.
			s.Submit("OnFinishCreateRoadway", "btnFinish", null, "RWID=" + id, "RWType=" + type, "EBAssetDescription=Main street",
				"ddbDirFrom=2", "ebRoadwayStart=0.5", "ddbUOMStart=5280", "LineageLow=2", "ddbUOM=5280");

			var row = Db.Query("SELECT * FROM ASSETMANAGEMENT.COMP JOIN ASSETMANAGEMENT_ROADWAY.RWROAD USING (COMPKEY) WHERE UNITID = @p0", id).Rows[0];
			Assert.Equal(100, Converter.CastToInt(row["COMPTYPE"]));
			Assert.Equal(type, Converter.CastToInt(row["RWTYPEKEY"]));
			Assert.Equal(2640d, row["STARTFT"]);
			Assert.Equal(10560d, row["RWLENFT"]);
			Assert.Equal("N", Converter.CastToString(Db.Query("SELECT CODE FROM ASSETMANAGEMENT_ROADWAY.RWDIR WHERE DIRKEY = @p0", row["FROMDIR"]).Rows[0][0]));
			// A successful finish leaves the status applet current. Show runs its InitialLoad so
			// that lbAssetID is filled.
			Assert.IsType<AssetManagementStatusApplet>(s.Current);
			s.Show();
			Assert.Equal(id, s.Current.GetControlValue("lbAssetID"));
		}

		[Fact]
		public void LengthAndStartAreShownInTheChosenUnit()
		{
			Session s = new Session().Start(typeof(CreateRoadwayApplet).FullName);
			// A number typed since the last conversion is taken as already in the new unit; then it converts.
			s.Submit("ConvertUnit", "ddbUOM", null, "LineageLow=10560", "ddbUOM=1");
			// 10560 in unit 1 becomes 10560 / 5280 = 2 in unit 5280.
			s.Submit("ConvertUnit", "ddbUOM", null, "ddbUOM=5280");
			Assert.Equal(2d, s.Current.GetControlValue("LineageLow"));
			// Back to unit 1 gives 2 × 5280 = 10560.
			s.Submit("ConvertUnit", "ddbUOM", null, "ddbUOM=1");
			Assert.Equal(10560d, s.Current.GetControlValue("LineageLow"));
			s.Submit("StartDistUnitConverter", "ddbUOMStart", null, "ebRoadwayStart=3", "ddbUOMStart=5280");
			// The 3 was typed alongside unit 5280, so switching to unit 1 gives 3 × 5280 = 15840.
			s.Submit("StartDistUnitConverter", "ddbUOMStart", null, "ddbUOMStart=1");
			Assert.Equal(15840d, s.Current.GetControlValue("ebRoadwayStart"));
		}

		[Fact]
		public void ANegativeLengthOrATakenIDSavesNothing()
		{
			int type = NewType();
			string id = Session.Unique("R");
			// Saves one roadway with this ID, so the count at the end shows whether either bad
			// submit added a row.
			Create(id, type, 0, 100);

			Session s = new Session().Start(typeof(CreateRoadwayApplet).FullName);
			s.Submit("OnFinishCreateRoadway", "btnFinish", null, "RWID=" + Session.Unique("R"), "RWType=" + type, "LineageLow=-1");
			Assert.Equal("The length must not be negative.", s.Message("LineageLow"));
			// The ID is already taken, so the rule fails and the dialog stays current.
			Result taken = s.Submit("OnFinishCreateRoadway", "btnFinish", null, "RWID=" + id, "RWType=" + type, "LineageLow=5");
			Assert.True(taken.HasFailed);
			Assert.IsType<CreateRoadwayApplet>(s.Current);
			Assert.Equal(1, Converter.CastToInt(Db.Query("SELECT COUNT(*) FROM ASSETMANAGEMENT_ROADWAY.RWROAD WHERE RWTYPEKEY = @p0", type).Rows[0][0]));
		}

		[Fact]
		public void SearchRoadwaysByTypeAndRange()
		{
			int type = NewType();
			string shortId = Session.Unique("S"), longId = Session.Unique("L");
			Create(shortId, type, 0, 1000);
			Create(longId, type, 0, 5000);
			Create(Session.Unique("O"), NewType(), 0, 5000);

			Session s = Lookup();
			s.Submit("OnSelectRWType", "SearchCombo_ddbRoadwayType", null, "SearchCombo_ddbRoadwayType=" + type);
			// The short roadway (0-1000) lies outside 2000-3000 and is left out. The long one
			// (0-5000) is cut down to the range, and the roadway of the other type is never
			// matched.
			s.Submit("PerformSearch", "btnSearch", null, "RWlineageFrom=2000", "RWlineageTo=3000");
			Assert.Equal(new[] { longId + " 2000-3000" }, Rows(s));
			// A range of 0 to 0 gives each roadway of the type over its whole length.
			s.Submit("PerformSearch", "btnSearch", null, "RWlineageFrom=0", "RWlineageTo=0");
			Assert.Equal(new[] { shortId + " 0-1000", longId + " 0-5000" }, Rows(s));
		}

		/// <summary>Elements of a type on a roadway, from-to feet pairs.</summary>
		private static int Elements(int roadwayType, IRoadway roadway, string value, params double[] fromTo)
		{
			int elementType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE) VALUES (@p0, @p1)", roadwayType, Session.Unique("E"));
			// fromTo is read in pairs, and each pair adds one element row on the roadway with the
			// given value.
			for (int i = 0; i < fromTo.Length; i += 2)
				Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELM (COMPKEY, ELMTYPEKEY, DISTFROMFT, DISTTOFT, CHARVALUE) VALUES (@p0, @p1, @p2, @p3, @p4)",
					roadway.AssetKey, elementType, fromTo[i], fromTo[i + 1], value);
			return elementType;
		}

		[Fact]
		public void SegmentsAreTheStretchesThatMeetEveryCriterion()
		{
			int type = NewType();
			IRoadway roadway = Create(Session.Unique("R"), type, 0, 10000);
			// Curb covers 0-1000, 500-2500 and 4000-6000, which is 0-2500 and 4000-6000 as a
			// whole. The walk element covers 2000-5000.
			int curb = Elements(type, roadway, "CONC", 0, 1000, 500, 2500, 4000, 6000);
			int walk = Elements(type, roadway, "ASPH", 2000, 5000);
			// A second roadway of the type with no elements, which must not appear in the results.
			Create(Session.Unique("R"), type, 0, 10000);

			Session s = Lookup();
			s.Submit("OnSelectRWType", "SearchCombo_ddbRoadwayType", null, "SearchCombo_ddbRoadwayType=" + type);
			s.Submit("OnSelectCriteria1Type", "SearchCombo_ddbCriteria1Type", null, "SearchCombo_ddbCriteria1Type=Element");
			s.Submit("OnSelectCriteria2Type", "SearchCombo_ddbCriteria2Type", null, "SearchCombo_ddbCriteria2Type=Element");
			// The criterion 2 value box is shown only once criterion 2 is set to Element.
			Assert.NotNull(s.Current.FindControl("ebCrit2"));
			s.Submit("PerformSearch", "btnSearch", null, "SearchCombo_ddbFeatureType1=" + curb, "SearchCombo_ddbFeatureType2=" + walk);
			// Each segment is where both element types cover the roadway: 2000-2500 and 4000-5000.
			Assert.Equal(new[] { roadway.ID + " 2000-2500", roadway.ID + " 4000-5000" }, Rows(s));

			// The walk elements hold ASPH, so asking criterion 2 for CONC leaves no segment.
			s.Submit("PerformSearch", "btnSearch", null, "ebCrit2=CONC");
			Assert.Empty(Rows(s));
		}

		[Fact]
		public void ADistanceMarkerRangeCountsFromTheMarker()
		{
			int type = NewType();
			IRoadway roadway = Create(Session.Unique("R"), type, 0, 20000);
			IRoadway other = Create(Session.Unique("R"), type, 0, 20000);
			// The marker type measures in miles, so the range typed against the marker is taken in
			// miles.
			long markerType = Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			long marker = Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDM (DMTYPEKEY, NAME) VALUES (@p0, '6')", markerType);
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT) VALUES (@p0, @p1, @p2, 5280)", roadway.AssetKey, markerType, marker);
			// The same marker further along another roadway: each roadway's range counts from its own placement.
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT) VALUES (@p0, @p1, @p2, 10560)", other.AssetKey, markerType, marker);

			Session s = Lookup();
			s.Submit("OnSelectRWType", "SearchCombo_ddbRoadwayType", null, "SearchCombo_ddbRoadwayType=" + type);
			s.Submit("PerformSearch", "btnSearch", null, "RWlineageFrom=0.25", "SearchCombo_ddbLineageFromUOM=DM:" + marker, "RWlineageTo=0.5", "SearchCombo_ddbLineageToUOM=DM:" + marker);
			// Marker "6" sits at 5280 ft on the first roadway, so 0.25 to 0.5 mi gives 5280 + 1320
			// = 6600 through 5280 + 2640 = 7920. On the other roadway it sits at 10560 ft, giving
			// 11880 through 13200.
			Assert.Equal(new[] { roadway.ID + " 6600-7920", other.ID + " 11880-13200" }, Rows(s));
			// The segment start is shown in the marker's unit with four decimals.
			Assert.Equal("0.2500", ((GridState)s.Current.GetControlValue("gdSearch")).Data.Table.Rows[0]["segStart"]);
		}

		[Fact]
		public void EditExpireReactivateAndMapAFoundRoadway()
		{
			int type = NewType();
			IRoadway roadway = Create(Session.Unique("R"), type, 0, 1000);
			Session s = Lookup();
			s.Submit("OnSelectRWType", "SearchCombo_ddbRoadwayType", null, "SearchCombo_ddbRoadwayType=" + type);
			// Status ALL is posted so that the search lists the roadway whatever its expiry state.
			s.Submit("PerformSearch", "btnSearch", null, "ddbStatus=ALL");

			// gdSearch=r1 selects the grid's first row. Editing opens the create dialog on that
			// roadway.
			s.Submit("OnRoadwayEdit", "btnEdit", null, "gdSearch=r1");
			Assert.IsType<CreateRoadwayApplet>(s.Current);
			s.Show();
			s.Submit("OnFinishCreateRoadway", "btnFinish", null, "EBAssetDescription=Renamed");
			Assert.IsType<LookupRoadwayApplet>(s.Current);
			// Finishing an edit returns to the lookup, whose grid already shows the new
			// description.
			Assert.Equal("Renamed", ((GridState)s.Current.GetControlValue("gdSearch")).Data.Table.Rows[0]["Roadway.UnitDesc"]);

			// Expire opens a confirm page, and Show loads it so that the expired-by box can be
			// read.
			s.Submit("RoadwayExpireRule", "btnExpire", null, "gdSearch=r1");
			s.Show();
			Assert.Equal("E1001", s.Current.GetControlValue("ebExpiredBy"));
			s.Submit("ExpireConfirmRule", "btnExpire");
			var asset = Db.Query("SELECT EXPBY, EXPDTTM FROM ASSETMANAGEMENT.COMP WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0];
			Assert.Equal("E1001", asset["EXPBY"]);
			// Confirming stores the expired-by value and today's date on the asset row.
			Assert.Equal(DateTime.Today, asset["EXPDTTM"]);

			s.Submit("RoadwayExpireRule", "btnExpire", null, "gdSearch=r1");
			// A second expire of the same roadway only adds a message.
			Assert.Contains("already expired", s.Host.Messages.Last());
			s.Submit("RoadwayActivateRule", "btnActivate", null, "gdSearch=r1");
			// Activate asks a question first, and only the YES answer clears the expiry date.
			s.Post("MessageBoxAnswerRule", null, "YES");
			Assert.Equal(DBNull.Value, Db.Query("SELECT EXPDTTM FROM ASSETMANAGEMENT.COMP WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0]);

			s.Submit("OpenMapWindow", "btnMap", "AM.RoadwayMapModule|0", "gdSearch=r1");
			s.Show();
			Assert.Contains("[" + roadway.ID + "]", (string)s.Current.GetControlValue("lbCalledWith"));
		}

		[Fact]
		public void PickARoadway()
		{
			IRoadway roadway = Create(Session.Unique("P"), NewType(), 0, 100);

			Session s = new Session();
			// {value} is replaced by whatever is typed into ebValue when CallRule runs.
			StartPage.Start(s.Host, "@" + typeof(RoadwayAssetPopupApplet).FullName + "|{value}");
			s.Show();
			s.Submit("CallRule", "btnCall", null, "ebValue=" + roadway.ID);
			s.Show();
			s.Submit("PerformSearch", "btnSearch");
			s.Submit("SearchSelectRule", "btnSelect", null, "gdSearch=" + roadway.AssetKey);
			// Selecting closes the popup, and the caller shows the returned asset key.
			Assert.Equal(roadway.AssetKey.ToString(), s.Current.GetControlValue("lbReturned"));

			// Splitting gives the arguments null, 100, null and "Roadway": empty parts become null
			// and digits become an int. 100 is the component type the create test checks for
			// roadways.
			StartPage.Start(s.Host, "@Welririx.AssetManagement.AssetControlLookupApplet||100||Roadway");
			s.Show();
			s.Submit("CallRule", "btnCall");
			Assert.IsType<RoadwayLookupChildApplet>(s.Current);
			s.Show();
			s.Submit("PerformSearch", "btnSearch", null, "SearchEdit_ebRWID=" + roadway.ID);
			s.Submit("SelectAssetRule", "btnSelectAsset", null, "gdSearch=r1");
			// A grid is returned, so the caller shows its chosen row's cells as bind=value pairs.
			Assert.Contains("Roadway.ID=" + roadway.ID, (string)s.Current.GetControlValue("lbReturned"));
		}

		[Fact]
		public void BusinessEventHandlers()
		{
			string evt = Session.Unique("Evt");
			Session s = new Session();
			StartPage.Start(s.Host, "@" + typeof(EventNamesApplet).FullName + "|" + typeof(RoadwayServiceInspection).FullName + "|" + evt);
			s.Show();
			s.Submit("CallRule", "btnCall");
			s.Show();
			foreach (string method in new[] { "Recalculate", "Notify" })
			{
				// Each add opens the code event editor with no handler key, so saving adds a new
				// handler.
				s.Submit("AddNewCalculation", "button1");
				s.Show();
				s.Submit("CodeEventSaveRule", "btnSave", null, "ebMethodName=" + method);
			}
			GridState grid = (GridState)s.Current.GetControlValue("calcGrid");
			Assert.Equal(new[] { "Recalculate", "Notify" }, grid.Data.Table.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["gridHandlerName"]).ToArray());
			string recalculate = (string)grid.Data.Table.Rows[0]["gridHandlerKey"], notify = (string)grid.Data.Table.Rows[1]["gridHandlerKey"];

			// Editing passes the Notify handler's key, so the editor finds that handler and shows
			// its method name.
			s.Post("EditCalculation", "calcGrid", notify);
			s.Show();
			Assert.Equal("Notify", s.Current.GetControlValue("ebMethodName"));
			// Saving renames the found handler instead of adding another one.
			s.Submit("CodeEventSaveRule", "btnSave", null, "ebMethodName=NotifyAll");
			s.Post("DeleteCalculation", "calcGrid", recalculate);
			s.Submit("SelectedCalculation", "selectButton", null, "calcGrid=" + notify);
			// Once Recalculate is deleted, the chosen row returns its key and its new name.
			Assert.Equal("gridHandlerKey=" + notify + ", gridHandlerName=NotifyAll", s.Current.GetControlValue("lbReturned"));
		}
	}
}
