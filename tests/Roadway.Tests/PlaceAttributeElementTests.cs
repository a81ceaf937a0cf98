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
	}
}
