// Stand-in for the host platform (Welririx.Search): the popup search of a component's stored rows. Here the
// components searched are the codes of a code table ("Welririx.MetaData.TABLE"); the picked row's value at the
// returned path ("TABLE.Code") goes back to the caller.
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.MetaData;
using Welririx.UI.Web;

namespace Welririx.Search
{
	public class SystemPopupSearchApplet : ChildVisualApplet
	{
		public Result InitView(string moniker, string returnPath)
		{
			SaveStateValue("Popup.Table", ((CodeValue)ServerApp.NewComponent(moniker)).TableID);
			SaveStateValue("Popup.Property", returnPath.Substring(returnPath.IndexOf('.') + 1));
			return OpenModalWindow(SiteUrl("/Search/SystemPopupSearch.aspx"), 400, 300, LoadLocalString("Search_Title"));
		}

		protected override Result InitialLoad()
		{
			CodeValueCollection rows = new CodeValueCollection { TableID = GetStateValue<string>("Popup.Table") };
			Result r = rows.Load();
			CompList.Add(rows, "Rows");
			return r;
		}

		/// <summary>Returns the value of the picked row (by key).</summary>
		public Result OnPick(int key)
		{
			CodeValue row = ((CodeValueCollection)CompList.GetByID("Rows")).FirstOrDefault(c => c.Key == key);
			return row == null ? Result.NoDataFound : CloseModalView(true, row.GetProperty(GetStateValue<string>("Popup.Property")));
		}
	}
}
