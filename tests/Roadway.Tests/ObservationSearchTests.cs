using System.Data;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>
	/// Picking a sample unit and the observation searches, each started by the host's condition or feature inspection (the
	/// start page's caller stand-in) as its start-menu line does; and the sample unit filter.
	/// </summary>
	public class ObservationSearchTests
	{
		/// <summary>Starts a start-menu line's applet from the caller stand-in and shows the applet's page.</summary>
		private static Session Call(string line)
		{
			Session s = new Session();
			StartPage.Start(s.Host, "@" + line);
			s.Show();
			s.Submit("CallRule", "btnCall");
			return s.Show();
		}

		private static string Returned(Session s)
		{
			Assert.IsType<StartCallerApplet>(s.Current);
			return (string)s.Current.GetControlValue("lbReturned");
		}

		/// <summary>The sample units the sample search's grid shows: "number description".</summary>
		private static string[] Samples(Session s)
		{
			return ((Grid)s.Current.FindControl("gSampleUnits")).State.Data.Table.Rows.Cast<DataRow>().Select(r => r["gridSampleNum"] + " " + r["gridDesc"]).ToArray();
		}

		[Fact]
		public void PickASampleUnit()
		{
			string prefix = Session.Unique("SU");
			InspectionSampleUnit first = new InspectionSampleUnit { SampleUnitNumber = prefix + "-1", Description = "STATION 0+00" };
			InspectionSampleUnit second = new InspectionSampleUnit { SampleUnitNumber = prefix + "-2", Description = "STATION 5+00" };
			Assert.True(first.Add().IsSuccess && second.Add().IsSuccess);

			Session s = Call(typeof(SampleSearchApplet).FullName + "|{sampleunits}");
			Assert.IsType<SampleSearchApplet>(s.Current);
			Assert.Contains(prefix + "-2 STATION 5+00", Samples(s));
			s.Submit("PerformSearch", "button1", null, "sampleNumEditBox=" + prefix);
			Assert.Equal(new[] { prefix + "-1 STATION 0+00", prefix + "-2 STATION 5+00" }, Samples(s));
			s.Submit("Select", "btnSelect", null, "gSampleUnits=" + second.SampleUnitKey);
			Assert.Equal(second.SampleUnitKey.ToString(), Returned(s));
			first.Delete();
			second.Delete();
		}

		/// <summary>
		/// An inspection type with the condition observations CRACK and RUT (each of degree H) and the feature observation
		/// DAMAGED (of degrees MINOR and MAJOR).
		/// </summary>
		private static (ConditionInspectionTypeObservation, ConditionInspectionTypeObservationDegree, FeatureInspectionTypeObservation, FeatureInspectionTypeObservationDegree) Define(string code)
		{
			ServiceInspectionType type = new ServiceInspectionType { InspectionType = code };
			Assert.True(type.Add().IsSuccess);
			var crack = new ConditionInspectionTypeObservation { InspectionType = type, ObservationCode = "CRACK" };
			var rut = new ConditionInspectionTypeObservation { InspectionType = type, ObservationCode = "RUT" };
			var damaged = new FeatureInspectionTypeObservation { InspectionType = type, ObservationCode = "DAMAGED" };
			Assert.True(crack.Add().IsSuccess && rut.Add().IsSuccess && damaged.Add().IsSuccess);
			var crackHigh = new ConditionInspectionTypeObservationDegree { ObservationDefinitionKey = crack, DegreeCode = "H" };
			var rutHigh = new ConditionInspectionTypeObservationDegree { ObservationDefinitionKey = rut, DegreeCode = "H" };
			var minor = new FeatureInspectionTypeObservationDegree { ObservationDefinitionKey = damaged, DegreeCode = "MINOR" };
			var major = new FeatureInspectionTypeObservationDegree { ObservationDefinitionKey = damaged, DegreeCode = "MAJOR" };
			Assert.True(crackHigh.Add().IsSuccess && rutHigh.Add().IsSuccess && minor.Add().IsSuccess && major.Add().IsSuccess);
			return (crack, rutHigh, damaged, major);
		}

		[Fact]
		public void ObservationsAndTheirDegreesOfATypeArePicked()
		{
			// Two types with the same observation codes: a search shows only the type's (and the observation's) rows.
			string type = Session.Unique("OT");
			Define(Session.Unique("OT"));
			var (crack, rutHigh, damaged, major) = Define(type);

			var searches = new[]
			{
				new { Line = typeof(ObsSearchApplet).FullName + "|" + type, Found = "CRACK RUT", Pick = crack.ObservationDefinitionKey },
				new { Line = typeof(ObsFeatureSearchApplet).FullName + "|" + type, Found = "DAMAGED", Pick = damaged.ObservationDefinitionKey },
				new { Line = typeof(ObsDegreeSearchApplet).FullName + "|" + type + "|RUT", Found = "RUT/H", Pick = rutHigh.DegreeKey },
				new { Line = typeof(ObsFeatureDegreeSearchApplet).FullName + "|" + type + "|DAMAGED", Found = "DAMAGED/MINOR DAMAGED/MAJOR", Pick = major.DegreeKey },
			};
			foreach (var search in searches)
			{
				Session s = Call(search.Line);
				Assert.IsAssignableFrom<Welririx.Search.SearchApplet>(s.Current);
				Assert.Equal(search.Found, string.Join(" ", s.Comp<IComponentCollection>(Welririx.Search.SearchApplet.SearchResults).Cast<IComponent>()
					.Select(c => c.GetProperty("DegreeCode") == null ? c.GetProperty("ObservationCode") : c.GetProperty("ObservationDefinitionKey.ObservationCode") + "/" + c.GetProperty("DegreeCode"))));
				s.Post("SearchSelectRule", "gdSearch", search.Pick.ToString());
				Assert.Equal(search.Pick.ToString(), Returned(s));
			}
		}

		/// <summary>
		/// The sample filter: a row is kept when its number holds the number typed and its description the description typed
		/// (each upper-cased, up to a '%'; blank: any), whatever the case of the rows' own text.
		/// </summary>
		[Fact]
		public void TheSampleFilterMatchesNumberAndDescription()
		{
			DataTable table = new DataTable();
			table.Columns.Add("gridSampleKey", typeof(int));
			table.Columns.Add("gridSampleNum", typeof(string));
			table.Columns.Add("gridDesc", typeof(string));
			table.PrimaryKey = new[] { table.Columns["gridSampleKey"] };
			table.Rows.Add(2, "SU-01", "NORTH LANES");
			table.Rows.Add(3, "SU-02", "SOUTH LANES");
			table.Rows.Add(4, "XA-01", "North shoulder");

			Session s = new Session();
			s.Host.Start(typeof(StartCallerApplet).FullName, typeof(SampleSearchApplet).FullName, new object[] { table });
			s.Show().Post("CallRule", "btnCall");
			s.Show();
			Assert.Equal(3, Samples(s).Length);
			string[] Filter(string number, string description)
			{
				s.Post("PerformSearch", "button1", null, "sampleNumEditBox=" + number, "descEditBox=" + description);
				return Samples(s).Select(r => r.Substring(0, 5)).ToArray();
			}
			Assert.Equal(new[] { "SU-01", "XA-01" }, Filter("01", ""));
			Assert.Equal(new[] { "SU-01", "SU-02" }, Filter("su", " "));
			Assert.Equal(new[] { "SU-02" }, Filter("SU", "south"));
			Assert.Equal(new[] { "SU-01" }, Filter("su%2", "nor%th"));
			Assert.Equal(new[] { "SU-01", "XA-01" }, Filter("", "north"));
		}
	}
}
