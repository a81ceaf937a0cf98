// Stand-in for the host platform (Welririx.AssetManagement): the host's condition inspection, as far as it calls the
// module's sample unit search: it hands over the sample units (the module's InspectionSampleUnit rows) as a table keyed
// by the sample's key (gridSampleKey), with its number (gridSampleNum) and description (gridDesc).
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.AssetManagement
{
	public static class ConditionInspectionSampleUnits
	{
		public const string Moniker = "Welririx.AssetManagement.Roadway.InspectionSampleUnit";

		/// <summary>Every sample unit, by number.</summary>
		public static DataTable Table()
		{
			DataTable table = new DataTable("SampleUnits");
			table.Columns.Add("gridSampleKey", typeof(int));
			table.Columns.Add("gridSampleNum", typeof(string));
			table.Columns.Add("gridDesc", typeof(string));
			table.PrimaryKey = new[] { table.Columns["gridSampleKey"] };
			SearchCollection units = new SearchCollection(ServerApp.FindType(Moniker));
			units.SetOrderBy("SampleUnitNumber", OrderByDirection.Ascending);
			units.Load();
			foreach (IComponent unit in units)
				table.Rows.Add(unit.GetProperty("SampleUnitKey"), unit.GetProperty("SampleUnitNumber"), unit.GetProperty("Description"));
			return table;
		}
	}
}
