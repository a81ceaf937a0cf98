/*
 * Each test builds its own roadway and features with direct inserts and opens the distance
 * calculator through a caller applet, as a feature dialog does. It then submits the form and
 * checks the distance in feet that the caller receives. NewRoadway, Place and the inline inserts
 * create the rows. Open and Returned mark where the calculator starts and ends, and Rows and
 * PickFirst drive the feature lookup, which the calculator opens as a child and which closes back
 * to it. Every expected number follows from the 10000 ft roadway and the multiplier posted as the
 * distance unit.
 */
using System;
using System.Data;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>
	/// The distance calculator, opened as the feature dialogs open it (a child of a caller, with the roadway's key; the caller
	/// stand-in shows the feet it returns), and the feature lookup it opens to pick the feature measured from.
	/// </summary>
	public class DistanceCalculatorTests
	{
		/// <summary>A roadway of a new type, 10000 ft long, going from north to south.</summary>
		private static int NewRoadway(out int type)
		{
			// The roadway type is new on each call, so feature types added under it in one test
			// never appear in another test's drop-downs.
			type = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			int rw = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT.COMP (COMPTYPE, UNITID) VALUES (100, @p0)", Session.Unique("R"));
			// RWLENFT fixes the length at 10000 ft, which is the end that a measurement from the
			// roadway's end counts back from.
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWROAD (COMPKEY, RWTYPEKEY, RWLENFT, FROMDIR, TODIR) VALUES (@p0, @p1, 10000, 2, 3)", rw, type);
			return rw;
		}

		/// <summary>
		/// Places one feature row on the roadway from `from` to `to` feet. It took effect two days
		/// ago and, when expired is true, ended yesterday.
		/// </summary>
		private static long Place(string table, string typeColumn, int roadway, int type, double from, double to, string value, bool expired = false)
		{
			return Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY." + table + " (COMPKEY, " + typeColumn + ", DISTFROMFT, DISTTOFT, CHARVALUE, EFFDTTM, EXPDTTM) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
				roadway, type, from, to, value, DateTime.Today.AddDays(-2), expired ? (object)DateTime.Today.AddDays(-1) : null);
		}

		/// <summary>The calculator as a feature dialog's DistCalc button opens it.</summary>
		private static Session Open(int roadway)
		{
			Session s = new Session();
			// The calculator's moniker and the roadway key go to the caller applet, which opens
			// the calculator when CallRule is posted. The first Show loads the caller and the last
			// one loads the calculator.
			s.Host.Start(typeof(StartCallerApplet).FullName, typeof(DistanceCalculatorApplet).FullName, new object[] { roadway });
			s.Show();
			s.Post("CallRule", "btnCall");
			Assert.IsType<DistanceCalculatorApplet>(s.Current);
			return s.Show();
		}

		private static string Returned(Session s)
		{
			// Calculating closes the calculator, so the caller is current again and its lbReturned
			// label holds the result as text.
			Assert.IsType<StartCallerApplet>(s.Current);
			return (string)s.Current.GetControlValue("lbReturned");
		}

		/// <summary>The lookup's result rows: value (or key), from, from unit, to, to unit.</summary>
		private static string[] Rows(Session s)
		{
			// The columns differ by category. Value rows carry CHARVALUE, with their units in
			// ADDBY and MODBY, while asset rows carry only ATTACHKEY and the two distances. Value
			// distances are rounded to 4 places so that converted units compare as fixed strings.
			DataView data = ((Grid)s.Current.FindControl("gdSearch")).State.Data;
			return data.Table.Rows.Cast<DataRow>().Select(r => string.Join(" ", data.Table.Columns.Contains("CHARVALUE")
				? new[] { r["CHARVALUE"], Math.Round((double)r["DISTFROMFT"], 4), r["ADDBY"], Math.Round((double)r["DISTTOFT"], 4), r["MODBY"] }
				: new[] { r["ATTACHKEY"], r["DISTFROMFT"], r["DISTTOFT"] })).ToArray();
		}

		/// <summary>Picks the lookup's first row (its Select link); the lookup closes back to the calculator.</summary>
		private static void PickFirst(Session s)
		{
			Grid grid = s.Current.FindControl<Grid>("gdSearch");
			// The posted argument is the first row's value in the grid's key column, the value its
			// Select link sends.
			s.Post("SearchReturnRowsRule", "gdSearch", grid.State.Data.Table.Rows[0][grid.KeyColumn].ToString());
			Assert.IsType<DistanceCalculatorApplet>(s.Current);
		}

		[Fact]
		public void TheCalculatorMeasuresFromTheRoadwaysEnd()
		{
			int type;
			Session s = Open(NewRoadway(out type));
			DropDownBox direction = (DropDownBox)s.Current.FindControl("ddbDirection");
			Assert.Equal(new[] { "Toward the start (N)", "Toward the end (S)" }, direction.Items.Select(i => i.Text).ToArray());

			// Measuring from the roadway's end leaves only the "start" direction and hides the
			// feature box, since no feature is involved.
			s.Submit("OnChangeMeasureFrom", "ddbMeasFrom", null, "ddbMeasFrom=EoR");
			Assert.Equal(new[] { "start" }, direction.Items.Select(i => i.Value).ToArray());
			Assert.False(s.Current.FindControl<EditBox>("ebFeatId").Visible);
			// Worked through: 0.5 times the posted multiplier 5280 is 2640 ft, counted back from
			// the 10000 ft end, which gives 7360.
			s.Submit("CalculateDistance", "button1", null, "ebDistance=0.5", "ddbDistanceUOM=5280");
			Assert.Equal("7360", Returned(s));
		}

		[Fact]
		public void TheCalculatorsDistanceFromAFeature()
		{
			int type;
			int roadway = NewRoadway(out type);
			int curb = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE) VALUES (@p0, 'CURB')", type);
			int median = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE) VALUES (@p0, 'MEDIAN')", type);
			// Between 2000 and 5500 ft only CONC is a current curb. OLD is expired, ASPH starts
			// past 5500 and GRASS is a median.
			Place("RWELM", "ELMTYPEKEY", roadway, curb, 3000, 5000, "CONC");
			Place("RWELM", "ELMTYPEKEY", roadway, curb, 3000, 5000, "OLD", true);
			Place("RWELM", "ELMTYPEKEY", roadway, curb, 6000, 7000, "ASPH");
			Place("RWELM", "ELMTYPEKEY", roadway, median, 3000, 5000, "GRASS");
			Session s = Open(roadway);

			Assert.Equal(new[] { "CURB", "MEDIAN" }, s.Current.FindControl<DropDownBox>("ddbFeatType").Items.Select(i => i.Text).ToArray());
			// Measuring from a feature without choosing one is refused with a message on the
			// feature box, and the calculator stays open.
			s.Submit("CalculateDistance", "button1", null, "ddbMeasFrom=C", "ebDistance=100");
			Assert.Equal("Choose the element to measure from.", s.Message("ebFeatId"));

			// The lookup opens filtered to the chosen feature type, which its type box shows by
			// code.
			s.Submit("OnPopupFeatures", "ebFeatId", null, "ddbFeatType=" + curb);
			Assert.IsType<FeatureLookupApplet>(s.Current);
			s.Show();
			Assert.Equal("CURB", s.Current.FindControl<EditBox>("SearchEdit_ebType").Text);
			s.Submit("PerformSearch", "btnSearch", null, "SearchEdit_ebFrom=2000", "SearchEdit_ebTo=5500");
			Assert.Equal(new[] { "CONC 3000 Feet 5000 Feet" }, Rows(s));
			PickFirst(s);
			Assert.Equal("CONC", s.Current.GetControlValue("ebFeatId"));
			// The page rendered: the box shows its bound value again after the next rule.
			foreach (string k in s.Current.ClientState.Keys.Where(k => k.StartsWith("set:")).ToList()) s.Current.ClientState.Remove(k);
			// With the set: keys cleared, the box's text can only come from the value bound in the
			// calculator, so this shows the pick was stored and not just displayed.
			s.Submit("OnChangeMeasureFrom", "ddbMeasFrom", null, "ddbMeasFrom=C");
			Assert.Equal("CONC", s.Current.FindControl<EditBox>("ebFeatId").Text);
			// Worked through for "C": CONC spans 3000 to 5000 ft, its midpoint is 4000, and 100 ft
			// toward the end gives 4100.
			s.Submit("CalculateDistance", "button1", null, "ddbMeasFrom=C", "ebDistance=100", "ddbDirection=end");
			Assert.Equal("4100", Returned(s));
		}

		[Fact]
		public void AMarkingFoundInDistanceMarkerUnits()
		{
			int type;
			int roadway = NewRoadway(out type);
			int stripe = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWMRKTYPE (RWTYPEKEY, CODE) VALUES (@p0, 'STRIPE')", type);
			Place("RWMRK", "MRKTYPEKEY", roadway, stripe, 1500, 2000, "WHITE");
			Place("RWMRK", "MRKTYPEKEY", roadway, stripe, 7000, 8000, "YELLOW");
			int mp = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE, UOM) VALUES (@p0, 'Miles')", Session.Unique("MP"));
			int[] posts = new[] { 1000, 6280 }.Select(ft =>
			{
				int dm = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDM (DMTYPEKEY, NAME) VALUES (@p0, @p1)", mp, "MP" + ft);
				Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWATTDM (COMPKEY, DMTYPEKEY, DMKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, @p2, @p3, @p3)", roadway, mp, dm, ft);
				return dm;
			}).ToArray();
			// The unit preference belongs to the configured user, so it is saved here and restored
			// in finally whatever the assertions do.
			object unit = User.Configured.Preferences.Get("Welririx8", "Roadway", "UnitOfMeasure");
			// Naming the first marker here is what makes it the lookup's default from-unit,
			// checked once the lookup opens.
			User.Configured.Preferences.Set("DM:" + posts[0], "Welririx8", "Roadway", "UnitOfMeasure");
			try
			{
				Session s = Open(roadway);
				// The calculator's own distance unit still defaults to "1" even though the
				// preference names a marker.
				Assert.Equal("1", ((DropDownBox)s.Current.FindControl("ddbDistanceUOM")).DefaultValue);
				s.Submit("OnChangeFeatCategory", "ddbFeatCategory", null, "ddbFeatCategory=M");
				s.Submit("OnPopupFeatures", "ebFeatId");
				s.Show();
				Assert.Equal("DM:" + posts[0], s.Current.FindControl<DropDownBox>("SearchCombo_ddbFromUOM").SelectedValue);
				// Searching 0 to 1 mile from MP6280 covers 6280 to 11560 ft. That range holds
				// YELLOW at 7000 to 8000 but not WHITE at 1500 to 2000.
				s.Submit("PerformSearch", "btnSearch", null, "SearchEdit_ebFrom=0", "SearchCombo_ddbFromUOM=DM:" + posts[1], "SearchEdit_ebTo=1", "SearchCombo_ddbToUOM=DM:" + posts[1]);
				// Worked through: (7000 - 6280) / 5280 = 0.13636 and (8000 - 6280) / 5280 =
				// 0.32576, which Rows rounds to 0.1364 and 0.3258, each labelled with the marker
				// the search used.
				Assert.Equal(new[] { "YELLOW 0.1364 MP6280 0.3258 MP6280" }, Rows(s));
				PickFirst(s);
				// With no direction or unit posted, Submit sends each box's shown choice. The
				// result 6900 is YELLOW's start at 7000 less 100 ft.
				s.Submit("CalculateDistance", "button1", null, "ddbMeasFrom=S", "ebDistance=100");
				Assert.Equal("6900", Returned(s));
			}
			finally { User.Configured.Preferences.Set(unit, "Welririx8", "Roadway", "UnitOfMeasure"); }
		}

		[Fact]
		public void AnAssetOfTheChosenType()
		{
			int type;
			int roadway = NewRoadway(out type);
			// Only component types linked to the roadway type are offered in the asset category,
			// here 101 and 102.
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWASSETTYPE (COMPTYPE, RWTYPEKEY) VALUES (101, @p0), (102, @p0)", type);
			string id = Session.Unique("S");
			int sign = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT.COMP (COMPTYPE, UNITID) VALUES (101, @p0)", id);
			int light = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT.COMP (COMPTYPE, UNITID) VALUES (102, @p0)", Session.Unique("L"));
			// This placement row's key is what the asset lookup shows in its key column and posts
			// when picked.
			long placed = Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWCOMP (COMPKEY, ASSOCKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, 400, 600)", roadway, sign);
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWCOMP (COMPKEY, ASSOCKEY, DISTFROMFT, DISTTOFT) VALUES (@p0, @p1, 100, 100)", roadway, light);
			Session s = Open(roadway);

			s.Submit("OnChangeFeatCategory", "ddbFeatCategory", null, "ddbFeatCategory=A");
			Assert.Equal(new[] { "Sign", "Street light" }, s.Current.FindControl<DropDownBox>("ddbFeatType").Items.Select(i => i.Text).ToArray());
			s.Submit("OnPopupFeatures", "ebFeatId", null, "ddbFeatType=101");
			s.Show();
			Assert.Equal(new[] { placed + " 400 600" }, Rows(s));
			PickFirst(s);
			// After the pick the feature box shows the asset's unit id, not the placement key.
			Assert.Equal(id, s.Current.GetControlValue("ebFeatId"));
			// Worked through for "E": 10 times 3.280839895 is 32.80839895 ft. Added to the sign's
			// far end at 600 toward the roadway's end, it gives 632.80839895.
			s.Submit("CalculateDistance", "button1", null, "ddbMeasFrom=E", "ebDistance=10", "ddbDistanceUOM=3.280839895", "ddbDirection=end");
			Assert.Equal("632.80839895", Returned(s));
		}
	}
}
