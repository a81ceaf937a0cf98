/*
 * Tests the roadway condition viewer end to end through a scripted session. Each test's
 * constructor seeds a roadway, an inspection type and a condition index in the database, and the
 * test adds inspections and their ratings directly. Open then reaches the viewer through its
 * lookup, and the assertions read the model behind the viewer's chart control, formatted as
 * ordered strings. The settings tests change the user's viewer preferences, so the four keys are
 * snapshotted when the instance is built and written back and saved in Dispose after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>
	/// The condition viewer: a roadway found in its lookup is opened on the stretch found, which shows the roadway's
	/// inspections and their condition-index ratings; an inspection opens from it; its settings.
	/// </summary>
	public class ConditionViewerTests : IDisposable
	{
		/// <summary>The viewer preferences the settings save; put back after each test.</summary>
		private static readonly string[] Keys = { "UnitOfMeasure", "BottomRulerUOM", "ZoomPercent", "ShowRoadwayMap" };
		/// <summary>
		/// Field initializers run before the constructor body, so this captures the values from
		/// before the constructor sets UnitOfMeasure to feet.
		/// </summary>
		private readonly Dictionary<string, object> before = Keys.ToDictionary(k => k, k => User.Configured.Preferences.Get("Welririx8", "Roadway", k));

		public void Dispose()
		{
			// Set takes the value first and then the path and key, the reverse of Get's order.
			foreach (var p in before) User.Configured.Preferences.Set(p.Value, "Welririx8", "Roadway", p.Key);
			// Without Save, values written to the store by the settings tests would outlive the
			// test.
			User.Configured.Preferences.Save();
		}

		private readonly int roadwayType, typeKey, index;
		private readonly string type = Session.Unique("I"), indexName = Session.Unique("PCI");
		private readonly IRoadway roadway;

		/// <summary>
		/// A roadway 10000 ft long; an inspection type that rates a condition index (0-100) of the roadways' asset type. The
		/// lookup takes distances in the preferred unit: feet here.
		/// </summary>
		public ConditionViewerTests()
		{
			// With feet preferred, the lookup's from and to numbers are in the same unit as the
			// feet stored on inspections and ratings.
			User.Configured.Preferences.Set("Feet", "Welririx8", "Roadway", "UnitOfMeasure");
			roadwayType = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Session.Unique("RT"));
			roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("R"), RoadwayLengthInFeet = 10000 };
			roadway.RoadwayDefinition.RoadwayTypeKey = roadwayType;
			// Asset type 100 matches the COMPTYPE of the index inserted below, which ties that
			// index to this roadway's asset type.
			roadway.AssetType.AssetType = 100;
			roadway.Add();
			typeKey = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWINSPTYPE (INSPTYPE, DESCRIPT) VALUES (@p0, 'Pavement')", type);
			index = (int)Db.Insert("INSERT INTO ASSETMANAGEMENT.INSPINDEX (COMPTYPE, INSPINDEX, LOWRANGE, HIGHRANGE) VALUES (100, @p0, 0, 100)", indexName);
			// Links the index to the test's inspection type, so inspections of that type carry
			// ratings of it.
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWINSPTYPEINDEX (INSPTYPEKEY, INDEXKEY) VALUES (@p0, @p1)", typeKey, index);
		}

		/// <summary>An inspection of the roadway's stretch (of the test's type unless another is given), completed on a date, added as the service inspection screens add it.</summary>
		private RoadwayServiceInspection Inspection(double fromFt, double toFt, DateTime completed, string inspType = null)
		{
			RoadwayServiceInspection inspection = new RoadwayServiceInspection { LinearFromFeet = fromFt, LinearToFeet = toFt, CompletedDateTime = completed };
			inspection.Asset.AssetKey = roadway.AssetKey;
			inspection.InspectionType.InspectionType = inspType ?? type;
			// Fills the rest of the inspection type from the ID set just above.
			inspection.InspectionType.LoadByID();
			Assert.True(inspection.Add().IsSuccess);
			return inspection;
		}

		/// <summary>
		/// The inspection's ratings of the index ("from-to=value", feet), on its completed date. Nothing in the module writes
		/// them (the agency's condition index calculations do, as handlers of the inspection's business event), so they are
		/// inserted here.
		/// </summary>
		private RoadwayServiceInspection Rated(RoadwayServiceInspection inspection, params string[] ratings)
		{
			foreach (string r in ratings)
			{
				// "2000-4000=80" splits on both '-' and '=' into 2000, 4000 and 80: from, to and
				// value. A negative number cannot be written, because '-' is a separator.
				double[] v = r.Split('-', '=').Select(double.Parse).ToArray();
				// The rating's date is the inspection's completed date, which Ratings shows.
				Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWCONDHIST (INSPKEY, INDEXKEY, FROMFT, TOFT, INDEXVALUE, INSPDTTM) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
					inspection.InspectionNumber, index, v[0], v[1], v[2], inspection.CompletedDateTime);
			}
			return inspection;
		}

		/// <summary>The condition viewer's lookup: the roadway found on the stretch from-to feet and opened in the viewer.</summary>
		private Session Open(double fromFt, double toFt)
		{
			// The roadway type is chosen first, then the search runs on the stretch. ZoomToRoadway
			// on row "r1" opens the first result, and the roadway type is unique to this test, so
			// that row is its roadway.
			Session s = new Session().Start(typeof(ConditionViewerApplet).FullName);
			s.Submit("OnSelectRWType", "SearchCombo_ddbRoadwayType", null, "SearchCombo_ddbRoadwayType=" + roadwayType);
			s.Submit("PerformSearch", "btnSearch", null, "RWlineageFrom=" + fromFt, "RWlineageTo=" + toFt);
			s.Post("ZoomToRoadway", "gdSearch", "r1");
			Assert.IsType<RoadwayInspViewerApplet>(s.Current);
			// Show renders the viewer's page, which Chart needs in order to find the control.
			return s.Show();
		}

		/// <summary>
		/// Callers must call Show after the last navigation, or the control is looked up on a page
		/// that has not been rendered.
		/// </summary>
		private static LinearViewerModel Chart(Session s) { return ((LinearAssetViewer)s.Current.Page.FindAppletControl("ConditionViewer")).Model; }

		/// <summary>The inspections the chart shows: "number from-to".</summary>
		private static string[] Inspections(Session s) { return Chart(s).Features.Select(f => f.Id + " " + f.From + "-" + f.To).ToArray(); }

		/// <summary>The ratings of the test's index the chart shows: "from-to=value date".</summary>
		private string[] Ratings(Session s)
		{
			// Keeps only ratings of the test's own index, compared by its key as a string.
			return Chart(s).Ratings.Where(r => r.IndexId == index.ToString()).Select(r => r.From + "-" + r.To + "=" + r.Value + " " + r.Date.ToString("yyyy-MM-dd")).ToArray();
		}

		[Fact]
		public void TheViewerShowsTheInspectionsOfTheStretchFoundAndTheirRatings()
		{
			// The inspection (2000-6000) lies inside the lookup (1000-8000). The chart keeps the
			// lookup's bounds, not the inspection's.
			RoadwayServiceInspection inspection = Rated(Inspection(2000, 6000, new DateTime(2024, 5, 2)), "2000-4000=80", "4000-6000=55");
			Session s = Open(1000, 8000);
			LinearViewerModel chart = Chart(s);
			Assert.Equal(1000, chart.BeginLineage);
			Assert.Equal(8000, chart.EndLineage);
			Assert.Contains(chart.Rows, r => r.Label == type);
			Assert.Equal(new[] { inspection.InspectionNumber + " 2000-6000" }, Inspections(s));
			Assert.Contains(chart.Indexes, i => i.Name == indexName);
			Assert.Equal(new[] { "2000-4000=80 2024-05-02", "4000-6000=55 2024-05-02" }, Ratings(s));
		}

		[Fact]
		public void AnInspectionOpensFromTheViewerAndTheChartIsRedrawnOnReturn()
		{
			RoadwayServiceInspection inspection = Rated(Inspection(2000, 6000, new DateTime(2024, 5, 2)), "2000-4000=80");
			Session s = Open(0, 10000);
			string row = Chart(s).Features.Single().RowId;
			// The posted argument is "row id|inspection number".
			s.Post("ViewInspection", "ConditionViewer", row + "|" + inspection.InspectionNumber);
			Assert.IsType<RWUpdateServiceInspApplet>(s.Show().Current);
			GridState ratings = (GridState)s.Current.GetControlValue("GridIndexes");
			Assert.Equal("80", ratings.Data.Table.Rows[0]["gridRating"]);
			// Saving a new completed date returns to the viewer, and the feature's tooltip shows
			// the new date, so the chart was rebuilt.
			s.Submit("UpdateInspectionRule", "btnSave", null, "completedDateEditBox=2024-04-30");

			Assert.IsType<RoadwayInspViewerApplet>(s.Current);
			Assert.EndsWith("2024-04-30 00:00", Chart(s).Features.Single().Tooltip);
		}

		private static object Pref(string key) { return User.Configured.Preferences.Get("Welririx8", "Roadway", key); }

		/// <summary>
		/// Reads the row persisted under "Welririx8/Roadway/&lt;key&gt;", or null if there is none.
		/// This shows what Save wrote, not only what was set in memory.
		/// </summary>
		private static string Stored(string key)
		{
			var rows = Db.Query("SELECT PREFVALUE FROM CORE.USERPREF WHERE USERNAME = @p0 AND PREFKEY = @p1", User.Configured.UserName, "Welririx8/Roadway/" + key).Rows;
			return rows.Count == 0 ? null : (string)rows[0][0];
		}

		[Fact]
		public void TheSettingsAreSavedAsPreferencesAndTheChartIsRedrawnWithThem()
		{
			User.Configured.Preferences.Set("Feet", "Welririx8", "Roadway", "UnitOfMeasure");
			// A zoom of 100 percent shows as value "1" in the zoom drop-down. Choosing "2" later
			// gives 200.
			User.Configured.Preferences.Set(100d, "Welririx8", "Roadway", "ZoomPercent");
			User.Configured.Preferences.Set(false, "Welririx8", "Roadway", "ShowRoadwayMap");
			RoadwayServiceInspection inspection = Inspection(2000, 6000, new DateTime(2024, 5, 2));
			string other = Session.Unique("I");
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWINSPTYPE (INSPTYPE) VALUES (@p0)", other);
			// A second inspection of another type over the same stretch. Choosing only the test's
			// type in the grid leaves one feature instead of two.
			Inspection(2000, 6000, new DateTime(2024, 5, 2), other);
			Session s = Open(0, 10000);
			Assert.Equal(2, Chart(s).Features.Count);
			s.Post("ShowPrefsRule", "btnSettings");
			Assert.IsType<CondViewerSettingApplet>(s.Show().Current);
			Assert.Equal(roadway.ID, s.Current.FindControl<EditBox>("roadwayEditBox").Text);
			Assert.Equal("10000", s.Current.FindControl<EditBox>("toEditBox").Text);
			Assert.Equal("1", s.Current.FindControl<DropDownBox>("zoomDropDown").SelectedValue);
			// The stretch is typed in the preferred unit, feet, so the chart becomes 3000-5000.
			// Miles, zoom "2" and the map checkbox are the preferences saved.
			s.Submit("SaveSetting", "saveButton", null, "fromEditBox=3000", "toEditBox=5000", "measureDropDown=Miles", "zoomDropDown=2", "cbShowRoadway=Y", "inspTypeGrid=" + typeKey);

			Assert.IsType<RoadwayInspViewerApplet>(s.Current);
			LinearViewerModel chart = Chart(s.Show());
			Assert.Equal(new[] { 3000d, 5000d }, new[] { chart.BeginLineage, chart.EndLineage });
			Assert.Equal(new[] { inspection.InspectionNumber + " 2000-6000" }, Inspections(s));
			Assert.Equal("Miles", chart.TopLineageRulerUnit.UnitName);
			// Zoom 2 doubles the default pixels per unit. The comparison is to 10 decimals.
			Assert.Equal(LinearViewerModel.Default * 2, chart.PixelsPerUnit, 10);
			// UnitOfMeasure and ZoomPercent are read from the stored rows. ShowRoadwayMap is read
			// through the preferences API.
			Assert.Equal(new[] { "Miles", "200", "True" }, new[] { Stored("UnitOfMeasure"), Stored("ZoomPercent"), Convert.ToString(Pref("ShowRoadwayMap")) });
			// The map shown now is the host's, with the roadway.
			Assert.False(chart.GISViewCollapsed);
			s.Post("ShowMapRule", "ConditionViewer");
			Assert.Contains("[" + roadway.ID + "]", (string)s.Show().Current.GetControlValue("lbCalledWith"));
		}

		[Fact]
		public void TheChartShowsTheInspectionsThatReachIntoTheStretchWithTheirRatings()
		{
			// Boundary cases for the lookup 1000-8000: 0-999 ends before it, 0-1000 touches its
			// start, 8000-9000 touches its end, and 8001-9000 starts after it. Only the two that
			// touch are expected.
			Rated(Inspection(0, 999, new DateTime(2024, 5, 2)), "0-999=10");
			RoadwayServiceInspection touchingStart = Rated(Inspection(0, 1000, new DateTime(2024, 5, 2)), "0-1000=20");
			RoadwayServiceInspection touchingEnd = Rated(Inspection(8000, 9000, new DateTime(2024, 5, 2)), "8000-9000=30");
			Rated(Inspection(8001, 9000, new DateTime(2024, 5, 2)), "8001-9000=40");
			Session s = Open(1000, 8000);
			Assert.Equal(new[] { touchingStart.InspectionNumber + " 0-1000", touchingEnd.InspectionNumber + " 8000-9000" }, Inspections(s));
			Assert.Equal(new[] { "0-1000=20 2024-05-02", "8000-9000=30 2024-05-02" }, Ratings(s));
		}

		[Fact]
		public void TheChartShowsTheInspectionsCompletedByTheDateChosenAndTheOpenOnes()
		{
			RoadwayServiceInspection may = Inspection(0, 10000, new DateTime(2024, 5, 2)), july = Inspection(0, 10000, new DateTime(2024, 7, 1));
			// An open inspection carries the null default date rather than a completion date.
			RoadwayServiceInspection open = Inspection(0, 10000, Welririx.Core.Business.NullDefault.DateTimeDefault);
			Session s = Open(0, 10000);
			Assert.Equal(new[] { may.InspectionNumber, july.InspectionNumber, open.InspectionNumber }.Select(n => n + " 0-10000"), Inspections(s));
			s.Post("ShowPrefsRule", "btnSettings");
			// With a completed-by date of 2024-06-30, the May inspection and the open one stay and
			// the July one drops out.
			s.Show().Submit("SaveSetting", "saveButton", null, "completedEditBox=2024-06-30", "inspTypeGrid=");
			Assert.Equal(new[] { may.InspectionNumber, open.InspectionNumber }.Select(n => n + " 0-10000"), Inspections(s.Show()));
		}

		[Fact]
		public void TheSettingsShowTheStretchInThePreferredUnitConvertItToTheUnitChosenAndBackToFeet()
		{
			Session s = Open(1000, 8000);
			// The preference changes after the viewer opened, so the settings page converts the
			// lookup's feet: 1000 ft is 304.8 m and 8000 ft is 2438.4 m (0.3048 m per foot).
			User.Configured.Preferences.Set("Meters", "Welririx8", "Roadway", "UnitOfMeasure");
			s.Post("ShowPrefsRule", "btnSettings");
			s.Show();
			Func<string, double> box = id => double.Parse(s.Current.FindControl<EditBox>(id).Text);
			Assert.Equal(new[] { 304.8, 2438.4 }, new[] { box("fromEditBox"), box("toEditBox") }, new Close());
			// The first box goes from meters to feet: 304.8 becomes 1000. The second box goes
			// through miles to kilometers: 2438.4 m becomes 2.4384 km.
			s.Submit("ChangeMeasurement1", "DropDownBox1", null, "DropDownBox1=Feet");
			s.Submit("ChangeMeasurement2", "DropDownBox2", null, "DropDownBox2=Miles");
			s.Submit("ChangeMeasurement2", "DropDownBox2", null, "DropDownBox2=Kilometers");
			Assert.Equal(new[] { 1000, 2.4384 }, new[] { box("fromEditBox"), box("toEditBox") }, new Close());
			s.Submit("SaveSetting", "saveButton", null, "inspTypeGrid=");
			LinearViewerModel chart = Chart(s.Show());
			// Saving converts both boxes back to feet, so the chart returns to 1000-8000.
			Assert.Equal(new[] { 1000d, 8000d }, new[] { chart.BeginLineage, chart.EndLineage }, new Close());
		}

		/// <summary>Distances equal to six decimals.</summary>
		private class Close : IEqualityComparer<double>
		{
			/// <summary>
			/// A tolerance of 1e-6 absorbs rounding from the unit conversions.
			/// </summary>
			public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-6; }
			/// <summary>
			/// A constant hash keeps equal-within-tolerance values in the same bucket, consistent
			/// with Equals.
			/// </summary>
			public int GetHashCode(double d) { return 0; }
		}
	}
}
