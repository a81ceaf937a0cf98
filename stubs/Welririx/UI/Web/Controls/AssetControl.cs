// Stand-in for the host platform (Welririx.UI.Web.Controls): the asset control, where the user names a host asset of
// the listed asset types by its ID. Bound to a component property that holds a host asset (Bind), it sets that
// property to the asset of the ID; an ID no asset of those types has gets a message and changes nothing, and the
// applet's ValidateChildApplets refuses it (as it does a control left without an asset).
using System.Linq;
using System.Web.UI;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.UI.Web.Controls
{
	public class AssetControl : AppletControl, IPostedControl
	{
		/// <summary>Where the asset types come from; "DirectlySpecified": AssetTypeList.</summary>
		public string AssetListID { get { return Kept("list") ?? ""; } set { Keep("list", value); } }
		/// <summary>The asset types (keys, comma-separated) the asset may be of.</summary>
		public string AssetTypeList { get { return Kept("types") ?? ""; } set { Keep("types", value); } }

		private string Kept(string what) { object v = null; return Applet != null && Applet.ClientState.TryGetValue("asset:" + ID + ":" + what, out v) ? (string)v : null; }
		private void Keep(string what, string value) { if (Applet != null) Applet.ClientState["asset:" + ID + ":" + what] = value; }

		/// <summary>Offers the listed asset types; the box takes an ID of any of them.</summary>
		public void CreateDropDownList() { }

		private IBaseAsset Asset { get { return Value as IBaseAsset; } }

		public void Post(VisualApplet applet, string value)
		{
			string id = (value ?? "").Trim();
			applet.ClientState.Remove("msg:" + ID);
			if (id.Length == 0 || (Asset != null && Asset.ID == id)) return;
			DBOperativeCollection ops = new DBOperativeCollection();
			ops.Add(new IDOperativeByCommonID("AssetManagement", "BaseAsset.ID", ComparisonOperator.Equal, id));
			ops.Add(new IDOperativeByCommonID("AssetManagement", "BaseAsset.AssetType", ComparisonOperator.In, AssetTypeList.Split(',').Where(t => t.Length > 0).Select(int.Parse).ToArray()));
			AssetCollection found = new AssetCollection();
			found.Load(ops);
			if (found.Count == 0) { applet.ClientState["msg:" + ID] = "No asset " + id + " of this type."; return; }
			applet.CompList.SetValue(Bind, found[0]);
		}

		/// <summary>Refuses a control that holds no asset, or whose typed ID named none.</summary>
		public Result Validate(VisualApplet applet)
		{
			if (!applet.ClientState.ContainsKey("msg:" + ID))
			{
				if (Asset != null && Asset.AssetKey > 1) return Result.Success;
				applet.ClientState["msg:" + ID] = "Enter the ID of an asset of this type.";
			}
			return Result.Fail((string)applet.ClientState["msg:" + ID]);
		}

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div><label for=\"" + A(ID) + "\">" + H(LabelText) + "</label> <input type=\"text\" id=\"" + A(ID) + "\" name=\"" + A(ID) + "\" value=\"" +
				A(Asset == null ? "" : Asset.ID) + "\">");
			RenderValidation(w);
			w.Write("</div>");
		}
	}
}

namespace Welririx.AssetManagement
{
	/// <summary>Host assets found by their properties.</summary>
	public class AssetCollection : Welririx.Core.Business.ComponentCollection<IBaseAsset> { }
}
