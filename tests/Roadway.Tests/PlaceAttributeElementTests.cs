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
			object table = list == null ? (object)0 : Db.Query("SELECT TABLEKEY FROM METADATA.TBLDEFN WHERE COMMONID = @p0", list).Rows[0][0];
			return (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTTYPE (RWTYPEKEY, CODE, DATATYPE, ATTACHMETH, VALREQ, VALLIST, ATTRLEN, DECIMALS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 10, 2)",
				type, code, dataType, attach, required ? "Y" : "N", table);
		}

		private int ElementType(string code, string attach = "R", bool required = false, string list = null)
		{
			object table = list == null ? (object)0 : Db.Query("SELECT TABLEKEY FROM METADATA.TBLDEFN WHERE COMMONID = @p0", list).Rows[0][0];
			return (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE, ATTACHMETH, ROWPTRAIT, VALREQ, VALLIST) VALUES (@p0, @p1, @p2, 'A', @p3, @p4)",
				type, code, attach, required ? "Y" : "N", table);
		}

		private static int Rowp(int roadwayType, string code)
		{
			return (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROWP (ROWP, RWTYPEKEY) VALUES (@p0, @p1)", code, roadwayType);
		}

		private Session OpenViewer()
		{
			Session s = new Session();
			s.Host.Start(typeof(RoadwayInfoViewerApplet).FullName, roadway.AssetKey);
			return s.Show();
		}

		private static LinearViewerModel Viewer(Session s) { return ((LinearAssetViewer)s.Current.Page.FindAppletControl("RoadwayViewer1")).Model; }

		/// <summary>The features of a viewer row as "id from-to".</summary>
		private static string[] Shown(Session s, string row)
		{
			return Viewer(s).Features.Where(f => f.RowId == row).OrderBy(f => f.From).Select(f => f.Id + " " + f.From + "-" + f.To).ToArray();
		}

		/// <summary>Chooses the units of the From and To boxes (their change rules), then saves the dialog with the fields.</summary>
		private static Result Save(Session s, string rule, string unit, params string[] fields)
		{
			s.Submit("ConvertFromUnit", "ddbFromUOM", null, "ddbFromUOM=" + unit);
			s.Submit("ConvertToUnit", "ddbToUOM", null, "ddbToUOM=" + unit);
			return s.Submit(rule, "button1", null, fields);
		}

		[Fact]
		public void PlaceAndEditAnAttribute()
		{
			int width = AttributeType("WIDTH", "NUMBER");
			string row = "AttributeType." + width;
			Session s = OpenViewer();
			s.Post("AddFeature", "RoadwayViewer1", row + "|");
			Assert.IsType<CreateAttributeApplet>(s.Current);
			s.Show();
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=1000", "distEndBox=2500", "ebValue=12.5");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			string key = Convert.ToString(Db.Query("SELECT ATTRKEY FROM ASSETMANAGEMENT_ROADWAY.RWATTR WHERE COMPKEY = @p0 AND NUMVALUE = 12.5", roadway.AssetKey).Rows[0][0]);
			Assert.Equal(new[] { key + " 1000-2500" }, Shown(s, row));

			s.Post("EditFeature", "RoadwayViewer1", row + "|" + key);
			s.Show();
			Assert.Equal("12.5", s.Current.Page.FindAppletControl("ebValue") is EditBox b ? b.Text : null);
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=1500", "distEndBox=3000", "ebValue=14");
			Assert.Equal(new[] { key + " 1500-3000" }, Shown(s, row));
		}
	
		[Fact]
		public void PlaceAndEditAnElement()
		{
			int curb = ElementType("CURB", list: "SURFACETYPE");
			int left = Rowp(type, "LEFT");
			string row = "ElementType." + curb;
			Session s = OpenViewer();
			s.Post("AddFeature", "RoadwayViewer1", row + "|");
			Assert.IsType<CreateElementApplet>(s.Current);
			s.Show();
			Save(s, "CreateElementSaveRule", "1", "distStartBox=200", "distEndBox=900", "ebValue=CONC", "ebROWP=LEFT");
			Assert.IsType<RoadwayInfoViewerApplet>(s.Current);
			var saved = Db.Query("SELECT ELMKEY, ROWP, DISTTOM FROM ASSETMANAGEMENT_ROADWAY.RWELM WHERE COMPKEY = @p0", roadway.AssetKey).Rows[0];
			Assert.Equal(left, saved["ROWP"]);
			Assert.Equal(900 * 0.3048, (double)saved["DISTTOM"], 6);
			Assert.Equal(new[] { saved["ELMKEY"] + " 200-900" }, Shown(s, row));

			s.Post("EditFeature", "RoadwayViewer1", row + "|" + saved["ELMKEY"]);
			s.Show();
			Assert.Equal("LEFT", ((EditBox)s.Current.Page.FindAppletControl("ebROWP")).Text);
			Save(s, "CreateElementSaveRule", "1", "distStartBox=300", "distEndBox=900", "ebValue=ASPH");
			Assert.Equal(new[] { saved["ELMKEY"] + " 300-900" }, Shown(s, row));
			Assert.Equal(1, Session.Count("RWELM", "COMPKEY = @p0 AND CHARVALUE = 'ASPH'", roadway.AssetKey));
		}
	
		private Session Add(string row)
		{
			Session s = OpenViewer();
			s.Post("AddFeature", "RoadwayViewer1", row + "|");
			return s.Show();
		}

		[Fact]
		public void AListValueIsPickedFromItsCodeTableAndEditedFromTheAttributeList()
		{
			int surface = AttributeType("SURFACE", "LIST", list: "SURFACETYPE");
			Session s = Add("AttributeType." + surface);
			s.Post("ValidationTablePopup", "ebValue");
			Assert.IsType<Welririx.Search.SystemPopupSearchApplet>(s.Current);
			s.Show();
			s.Post("OnPick", "gRows", Convert.ToString(Db.Query("SELECT CODEKEY FROM METADATA.CODEVALUE WHERE TABLEID = 'SURFACETYPE' AND CODE = 'GRVL'").Rows[0][0]));
			Assert.IsType<CreateAttributeApplet>(s.Current);
			Assert.Equal("GRVL", ((EditBox)s.Current.Page.FindAppletControl("ebValue")).Text);
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=0", "distEndBox=4000");
			IRWAttribute placed = new RWAttribute { RoadwayAttributeKey = Convert.ToInt32(Db.Query("SELECT ATTRKEY FROM ASSETMANAGEMENT_ROADWAY.RWATTR WHERE COMPKEY = @p0 AND CHARVALUE = 'GRVL'", roadway.AssetKey).Rows[0][0]) };
			placed.LoadByKey();

			// The host's list of the roadway's attributes edits one through the viewer.
			((RoadwayInfoViewerApplet)s.Current).OnClickViewEditAttribute(placed);
			Assert.IsType<CreateAttributeApplet>(s.Current);
			s.Show();
			Save(s, "CreateAttributeSaveRule", "1", "distStartBox=0", "distEndBox=4000", "ebValue=ASPH");
			Assert.Equal(new[] { placed.RoadwayAttributeKey + " 0-4000" }, Shown(s, "AttributeType." + surface));
			Assert.Equal(1, Session.Count("RWATTR", "ATTRKEY = @p0 AND CHARVALUE = 'ASPH'", placed.RoadwayAttributeKey));
		}
	}
}
