/*
 * Tests placing attributes and elements on a roadway from the viewer's menus, the dialogs'
 * refusals, and the ways a place can be measured. xUnit builds the class once per test, so each
 * test gets its own roadway type and 10000 ft roadway from the constructor. Each test inserts its
 * attribute or element types straight into the tables, opens the create dialog with Add, and saves
 * through Save after picking feet. It then checks the RWATTR or RWELM rows and the viewer's
 * features. Refused expects the dialog to stay open with a loaded message text on the box and no
 * row for the roadway.
 */
using System;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>Placing attributes and elements on a roadway from the roadway viewer (AddFeature / EditFeature), and the dialogs' checks.</summary>
	public class PlaceAttributeElementTests
	{
		/// <summary>
		/// Set only in the constructor and shared by the helpers; every type and position the tests
		/// add hangs off this type.
		/// </summary>
		private readonly int type;
		private readonly IRoadway roadway;

		/// <summary>A roadway of a new type, 10000 ft long from 0.</summary>
		public PlaceAttributeElementTests()
		{
			type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = type;
			roadway.AssetType.AssetType = 100;
			roadway.Add();
		}

		private int AttributeType(string code, string dataType, string attach = "R", bool required = false, string list = null)
		{
			// Without a list, VALLIST is 0. Otherwise it is the TABLEKEY of the code table with
			// that COMMONID, and Rows[0] throws when there is none. Length 10 and 2 decimals are
			// fixed for every attribute type.
			object table = list == null ? (object)0 : Db.Query("SELECT TABLEKEY FROM METADATA.TBLDEFN WHERE COMMONID = @p0", list).Rows[0][0];
			return (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTTYPE (RWTYPEKEY, CODE, DATATYPE, ATTACHMETH, VALREQ, VALLIST, ATTRLEN, DECIMALS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 10, 2)",
				type, code, dataType, attach, required ? "Y" : "N", table);
		}

		private int ElementType(string code, string attach = "R", bool required = false, string list = null, string rowp = "A")
		{
			object table = list == null ? (object)0 : Db.Query("SELECT TABLEKEY FROM METADATA.TBLDEFN WHERE COMMONID = @p0", list).Rows[0][0];
			// The parameters are not in column order: @p5 (rowp) fills ROWPTRAIT, @p3 fills VALREQ
			// and @p4 fills VALLIST.
			return (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE, ATTACHMETH, ROWPTRAIT, VALREQ, VALLIST) VALUES (@p0, @p1, @p2, @p5, @p3, @p4)",
				type, code, attach, required ? "Y" : "N", table, rowp);
		}

		private static int Rowp(int roadwayType, string code)
		{
			// Adds a right-of-way position belonging to the given roadway type and returns its
			// key.
			return (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY) VALUES (@p0, @p1)", code, roadwayType);
		}

		private Session OpenViewer()
		{
			Session s = new Session();
			s.Host.Start(typeof(RoadwayInfoViewerApplet).FullName, roadway.AssetKey);
			return s.Show();
		}

		/// <summary>The viewer's row menu "Add" of a feature type: its dialog, shown.</summary>
		private Session Add(string row)
		{
			Session s = OpenViewer();
			// An empty id after "|" asks for a new feature; EditFeature passes row|key instead.
			s.Post("AddFeature", "RoadwayViewer1", row + "|");
			return s.Show();
		}

		private static LinearViewerModel Viewer(Session s) { return ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model; }

		/// <summary>The features of a viewer row as "id from-to".</summary>
		private static string[] Shown(Session s, string row)
		{
			// Sorting by From fixes the order, which the tests index into, e.g. [1] in the
			// reference-point test.
			return Viewer(s).Features.Where(f => f.RowId == row).OrderBy(f => f.From).Select(f => f.Id + " " + f.From + "-" + f.To).ToArray();
		}

		/// <summary>The stretches ("from-to") of a viewer row's features.</summary>
		private static string[] Stretches(Session s, string row) { return Shown(s, row).Select(f => f.Split(' ')[1]).ToArray(); }

		/// <summary>Chooses the units of the From and To boxes (their change rules), then saves the dialog with the fields.</summary>
		private static Result Save(Session s, string rule, string unit, params string[] fields)
		{
			// Both unit rules are posted before the save, so the typed distances are read in that
			// unit; "1" means feet.
			s.Submit("ConvertFromUnit", "ddbFromUOM", null, "ddbFromUOM=" + unit);
			s.Submit("ConvertToUnit", "ddbToUOM", null, "ddbToUOM=" + unit);
			return s.Submit(rule, "button1", null, fields);
		}

		[Fact]
		public void PlaceAndEditAnAttribute()
		{
			int width = AttributeType("WIDTH", "NUMBER");
			string row = "AttributeType." + width;
			Session s = Add(row);
			Assert.IsType<CreateAttributeApplet>(s.Current);
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=1000", "distEndBox=2500", "ebValue=12.5");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			// The saved attribute's key is found by its value, 12.5, on this roadway.
			string key = Convert.ToString(Db.Query("SELECT ATTRKEY FROM ASSETMANAGEMENT_ROADWAY.RWATTR WHERE COMPKEY = @p0 AND NUMVALUE = 12.5", roadway.AssetKey).Rows[0][0]);
			Assert.Equal(new[] { key + " 1000-2500" }, Shown(s, row));

			s.Post("EditFeature", "RoadwayViewer1", row + "|" + key);
			s.Show();
			// The edit dialog loads the stored value back into its box.
			Assert.Equal("12.5", ((EditBox)s.Current.Page.FindAppletControl("ebValue")).Text);
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=1500", "distEndBox=3000", "ebValue=14");
			// The same key now spans 1500-3000, so the edit updates the row in place.
			Assert.Equal(new[] { key + " 1500-3000" }, Shown(s, row));
		}

		[Fact]
		public void PlaceAndEditAnElement()
		{
			int curb = ElementType("CURB", list: "SURFACETYPE");
			int left = Rowp(type, "LEFT");
			string row = "ElementType." + curb;
			Session s = Add(row);
			Assert.IsType<CreateElementApplet>(s.Current);
			s.Submit("PopupROWPSelector", "ebROWP");
			// The ebROWP box is filled from the tree pick, with the roadway type's node first and
			// then its LEFT position.
			s.Pick("SelectROWPFromPopup", "RoadwayType." + type, "RoadwayType." + type + "." + left);
			Assert.Equal("LEFT", ((EditBox)s.Current.Page.FindAppletControl("ebROWP")).Text);
			Save(s, "CreateElementSaveRule", "1", "distStartBox=200", "distEndBox=900", "ebValue=CONC");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			var saved = Db.Query("SELECT ELMKEY, ROWP, DISTTOM FROM ASSETMANAGEMENT_ROADWAY.RWELM WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0];
			Assert.Equal(left, saved["ROWP"]);
			// The end is also stored in metres: 900 ft × 0.3048 = 274.32.
			Assert.Equal(900 * 0.3048, (double)saved["DISTTOM"], 6);
			Assert.Equal(new[] { saved["ELMKEY"] + " 200-900" }, Shown(s, row));

			s.Post("EditFeature", "RoadwayViewer1", row + "|" + saved["ELMKEY"]);
			s.Show();
			Assert.Equal("LEFT", ((EditBox)s.Current.Page.FindAppletControl("ebROWP")).Text);
			Save(s, "CreateElementSaveRule", "1", "distStartBox=300", "distEndBox=900", "ebValue=ASPH");
			Assert.Equal(new[] { saved["ELMKEY"] + " 300-900" }, Shown(s, row));
			// After the edit, only one row of this roadway holds ASPH.
			Assert.Equal(1, Session.Count("RWELM", "COMPKEY = @p0 AND CHARVALUE = 'ASPH'", roadway.AssetKey));
		}

		[Fact]
		public void AnElementOfATypeWithNoRightOfWayPositionIsPlacedWithNone()
		{
			// Trait "N" hides the position box, and the element is stored with ROWP 0.
			string row = "ElementType." + ElementType("CURB", rowp: "N");
			Session s = Add(row);
			Assert.False(((EditBox)s.Current.Page.FindAppletControl("ebROWP")).IsVisible);
			Save(s, "CreateElementSaveRule", "1", "distStartBox=100", "distEndBox=500", "ebValue=CONC");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			Assert.Equal(new[] { "100-500" }, Stretches(s, row));
			Assert.Equal(0, Db.Query("SELECT ROWP FROM ASSETMANAGEMENT_ROADWAY.RWELM WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0][0]);
		}

		[Fact]
		public void AnElementThatTakesEffectNextYearIsNotShownToday()
		{
			string row = "ElementType." + ElementType("CURB");
			Session s = Add(row);
			// The row is stored (count 1), but with an effective date a year ahead the viewer
			// shows nothing for it.
			Save(s, "CreateElementSaveRule", "1", "distStartBox=1000", "distEndBox=2000", "ebEffective=" + DateTime.Today.AddYears(1).ToString("yyyy-MM-dd"));
			Assert.Equal(1, Session.Count("RWELM", "COMPKEY = @p0", roadway.AssetKey));
			Assert.Empty(Shown(s, row));
		}

		[Fact]
		public void AListValueIsPickedFromItsCodeTableAndEditedFromTheAttributeList()
		{
			int surface = AttributeType("SURFACE", "LIST", list: "SURFACETYPE");
			Session s = Add("AttributeType." + surface);
			s.Post("ValidationTablePopup", "ebValue");
			Assert.IsType<Welririx.Search.SystemPopupSearchApplet>(s.Current);
			s.Show();
			// Picking the code's CODEKEY in the popup's grid returns to the dialog with the code
			// in ebValue.
			s.Post("OnPick", "gRows", Convert.ToString(Db.Query("SELECT CODEKEY FROM METADATA.CODEVALUE WHERE TABLEID = 'SURFACETYPE' AND CODE = 'GRVL'").Rows[0][0]));
			Assert.IsType<CreateAttributeApplet>(s.Current);
			Assert.Equal("GRVL", ((EditBox)s.Current.Page.FindAppletControl("ebValue")).Text);
			// ebValue is not posted, so the picked GRVL is what gets saved.
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=0", "distEndBox=4000");
			IRWAttribute placed = new RWAttribute { RoadwayAttributeKey = Convert.ToInt32(Db.Query("SELECT ATTRKEY FROM ASSETMANAGEMENT_ROADWAY.RWATTR WHERE COMPKEY = @p0 AND CHARVALUE = 'GRVL'", roadway.AssetKey).Rows[0][0]) };
			// The attribute is loaded by its key, as a list would hold it, before being handed to
			// the viewer.
			placed.LoadByKey();

			// The host's list of the roadway's attributes edits one through the viewer.
			((RoadwayInfoViewerApplet)s.Current).OnClickViewEditAttribute(placed);
			Assert.IsType<CreateAttributeApplet>(s.Current);
			s.Show();
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=0", "distEndBox=4000", "ebValue=ASPH");
			// The key is unchanged, so the list's edit updated the same row.
			Assert.Equal(new[] { placed.RoadwayAttributeKey + " 0-4000" }, Shown(s, "AttributeType." + surface));
			Assert.Equal(1, Session.Count("RWATTR", "ATTRKEY = @p0 AND CHARVALUE = 'ASPH'", placed.RoadwayAttributeKey));
		}

		/// <summary>The text of a string table's key, as the code loads it.</summary>
		private static string Text(string key, object arg = null) { return Welririx.Core.ServerApplication.Strings.LoadLocalString(key, null, arg); }

		/// <summary>Saves the open dialog with the fields; it must stay open with the message (a text, not a bare key) on the box, and save nothing.</summary>
		private void Refused(Session s, string rule, string table, string box, string message, params string[] fields)
		{
			Save(s, rule, "1", fields);
			// A string key has no spaces, so a space shows that Text found a message rather than
			// returning the key.
			Assert.Contains(" ", message);
			Assert.Equal(message, s.Message(box));
			// No row of this table exists for the roadway, since each test's roadway is new.
			Assert.Equal(0, Session.Count(table, "COMPKEY = @p0", roadway.AssetKey));
			// The box is still on the page, so the dialog did not close.
			Assert.NotNull(s.Current.Page.FindAppletControl(box));
		}

		[Fact]
		public void AnAttributeOffTheRoadwayBackwardsWithoutItsValueOrWithACodeNotInItsTableIsRefused()
		{
			Session s = Add("AttributeType." + AttributeType("SURFACE", "LIST", required: true, list: "SURFACETYPE"));
			string rule = "CreateAttributeSaveRule";
			// Each call posts every field it needs. 10500 is past the 10000 ft end, 3000-2000 runs
			// backwards, a blank fails the required value, and MUD is not in SURFACETYPE.
			Refused(s, rule, "RWATTR", "distEndBox", Text("NotOnRoadway"), "distStartBox=10500", "distEndBox=11000", "ebValue=ASPH");
			Refused(s, rule, "RWATTR", "distEndBox", Text("CreateAttributeApplet_RangeValue"), "distStartBox=3000", "distEndBox=2000", "ebValue=ASPH");
			Refused(s, rule, "RWATTR", "ebValue", Text("ValueRequired"), "distStartBox=1000", "distEndBox=2000", "ebValue=");
			Refused(s, rule, "RWATTR", "ebValue", Text("InvalidCode", "SURFACETYPE"), "distStartBox=1000", "distEndBox=2000", "ebValue=MUD");
		}

		[Fact]
		public void AnElementOffTheRoadwayBackwardsWithoutItsValueOrAtAnotherRoadwayTypesPositionIsRefused()
		{
			int otherType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			// MEDIAN exists only for the other roadway type, so this roadway's elements cannot use
			// it.
			Rowp(otherType, "MEDIAN");
			int curb = ElementType("CURB", required: true);
			Session s = Add("ElementType." + curb);
			string rule = "CreateElementSaveRule";
			Refused(s, rule, "RWELM", "distEndBox", Text("NotOnRoadway"), "distStartBox=10500", "distEndBox=11000", "ebValue=GRANITE");
			Refused(s, rule, "RWELM", "distEndBox", Text("CreateElementApplet_CheckRangeValue"), "distStartBox=3000", "distEndBox=2000", "ebValue=GRANITE");
			Refused(s, rule, "RWELM", "ebValue", Text("ValueRequired"), "distStartBox=1000", "distEndBox=2000", "ebValue=");
			Refused(s, rule, "RWELM", "ebROWP", Text("CreateElementApplet_CheckPositioningCode"), "distStartBox=1000", "distEndBox=2000", "ebValue=GRANITE", "ebROWP=MEDIAN");

			// One of its type is already placed over that stretch.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELM (COMPKEY, ELMTYPEKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, 4000, 5000)", roadway.AssetKey, curb);
			// "ebROWP=" clears the MEDIAN left from the refusal before, so only the overlap with
			// 4000-5000 is refused, and the count of 1 is the inserted row.
			Save(s, rule, "1", "distStartBox=4000", "distEndBox=5000", "ebValue=GRANITE", "ebROWP=");
			Assert.Equal(Text("CreateElementApplet_ElementCodeTaken"), s.Message("ebMRKtypeCode"));
			Assert.Equal(1, Session.Count("RWELM", "COMPKEY = @p0", roadway.AssetKey));
		}

		[Fact]
		public void PlacesCountFromTheRoadwaysEndFromTheReferencePointAndFromADistanceMarker()
		{
			int curb = ElementType("CURB");
			string row = "ElementType." + curb;
			Session s = Add(row);
			// From the end of 10000 ft: 10000 − 3000 = 7000 and 10000 − 1000 = 9000.
			Save(s, "CreateElementSaveRule", "1", "ddbMeasFrom=RE", "distStartBox=1000", "distEndBox=3000");
			Assert.Equal(new[] { "7000-9000" }, Stretches(s, row));

			// Mile posts: MP1 stands 2000 ft along the roadway; 0.5 mi past it is 4640 ft.
			int mileposts = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			int mp1 = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDM (DMTYPEKEY, NAME) VALUES (@p0, 'MP1')", mileposts);
			// MP1 stands at 2000 ft: 2000 + 0.5 × 5280 = 4640 and 2000 + 1 × 5280 = 7280.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, @p2, 2000, 2000)", roadway.AssetKey, mileposts, mp1);
			s.Post("AddFeature", "RoadwayViewer1", row + "|");
			s.Show();
			Save(s, "CreateElementSaveRule", "DM:" + mp1, "distStartBox=0.5", "distEndBox=1");
			Assert.Contains("4640-7280", Stretches(s, row));

			// The reference point is the middle of the element at 7000-9000: 8000 ft.
			string element = Shown(s, row)[1].Split(' ')[0];
			// Index 1 is the element at 7000-9000, since Shown sorts by From and 4640-7280 comes
			// first.
			s.Post("SetReferencePoint", "RoadwayViewer1", row + "|" + element);
			s.Show();
			// "M" sets the middle of 7000-9000, which is 8000 ft.
			s.Submit("SelectRefPoint", "button1", null, "RefPointArray=M");
			s.Post("AddFeature", "RoadwayViewer1", row + "|");
			s.Show();
			// Once a reference point is set, the measure-from list offers RPTS.
			Assert.Contains(((DropDownBox)s.Current.Page.FindAppletControl("ddbMeasFrom")).Items, i => i.Value == "RPTS");
			// 8000 + 500 = 8500 and 8000 + 1500 = 9500.
			Save(s, "CreateElementSaveRule", "1", "ddbMeasFrom=RPTE", "distStartBox=500", "distEndBox=1500");
			Assert.Contains("8500-9500", Stretches(s, row));
		}

		[Fact]
		public void AnAttributePlacedInsideAnotherSplitsIt()
		{
			int lanes = AttributeType("LANES", "TEXT");
			string row = "AttributeType." + lanes;
			Session s = Add(row);
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=1000", "distEndBox=5000", "ebValue=TWO");
			s.Post("AddFeature", "RoadwayViewer1", row + "|");
			s.Show();
			// FOUR lies wholly inside TWO's 1000-5000.
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=2000", "distEndBox=3000", "ebValue=FOUR");

			var rows = Db.Query("SELECT CHARVALUE, DISTFROMFT, DISTTOFT, ISEXPIRED FROM ASSETMANAGEMENT_ROADWAY.RWATTR WHERE COMPKEY = @p0 ORDER BY ATTRKEY", roadway.AssetKey).Rows
				.Cast<System.Data.DataRow>().Select(r => r[0] + " " + r[1] + "-" + r[2] + " " + r[3]).ToArray();
			// The old TWO row stays, flagged Y. Two new TWO rows keep the parts outside FOUR, and
			// FOUR follows them in ATTRKEY order.
			Assert.Equal(new[] { "TWO 1000-5000 Y", "TWO 1000-2000 N", "TWO 3000-5000 N", "FOUR 2000-3000 N" }, rows);
			string[] shown = Stretches(s, row);
			Assert.Contains("1000-2000", shown);
			Assert.Contains("2000-3000", shown);
			// The viewer shows the three current stretches.
			Assert.Contains("3000-5000", shown);
		}
	}
}
