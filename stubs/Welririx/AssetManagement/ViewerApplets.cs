// Stand-in for the host platform (Welririx.AssetManagement): the asset information viewer (a page with the asset's
// actions and, embedded in it, a linear viewer applet that draws the asset's diagram) and the linear viewer applet
// base, which finds its viewer control and has the subclass fill it; its map panel shows the asset on the host's map.
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement
{
	/// <summary>Monikers of the host's applets.</summary>
	public static class Constants
	{
		public const string ASSET_INFO_VIEWER_APPLET = "Welririx.AssetManagement.AssetInfoViewerStandIn";
	}

	/// <summary>The host's stand-in for another asset type's information viewer: shows the asset it was called with.</summary>
	public class AssetInfoViewerStandIn : StandInApplet { }

	public abstract class LinearAssetViewerApplet : ChildVisualApplet
	{
		protected abstract string GetViewerControlId();
		protected abstract string GetAssetMoniker();
		protected abstract string GetContainerControlId();

		/// <summary>Fills the viewer: its rows, features, menus and range.</summary>
		protected abstract Result InitializeViewer(LinearAssetViewer viewer);

		/// <summary>The ruler's "create work order" command, where the viewer offers it.</summary>
		public virtual Result CreateWorkOrderFromRuler(string startLineage, string endLineage) { return Result.Success; }

		protected override Result InitialLoad() { return RefreshLinearViewer(); }

		/// <summary>Empties the viewer and fills it again.</summary>
		public Result RefreshLinearViewer()
		{
			LinearAssetViewer viewer = FindControl<LinearAssetViewer>(GetViewerControlId());
			if (viewer == null) return Result.NoDataFound;
			viewer.Clear();
			return InitializeViewer(viewer);
		}

		/// <summary>The viewer's map panel: the host's map (a roadway map module) with the viewer's asset.</summary>
		public Result ShowMapRule()
		{
			LinearAssetViewer viewer = FindControl<LinearAssetViewer>(GetViewerControlId());
			IComponent asset = NewComponent(GetAssetMoniker());
			asset.SetProperty("AssetKey", viewer == null ? 0 : viewer.AssetKey);
			Result r = asset.LoadByKey();
			return r + CallChildApplet("Welririx.GIS.MainMapApplet", null, "AM.RoadwayMapModule", "0", new List<IComponent> { asset });
		}
	}

	/// <summary>
	/// An asset's information viewer: keeps the host asset ("Asset") and the asset's own component, embeds its linear
	/// viewer applet (AddChildApplet) and offers the asset's actions; expiring goes through the host's confirmation page.
	/// </summary>
	public abstract class AssetInfoViewerApplet : AssetManagementApplet
	{
		/// <summary>The asset type the viewer shows.</summary>
		protected int m_AssetCode;

		public virtual Result InitView(int objKey, double startpoint, double endpoint, bool bOpenWindow) { return Result.Success; }

		/// <summary>The host asset of the key, with the asset's own component (kept under the given id) as its detail.</summary>
		protected Result InitInfoViewer(int key, string detailId)
		{
			IAsset asset = (IAsset)CompList.GetByID("Asset");
			asset.AssetKey = key;
			Result r = asset.Load();
			((BaseAsset)asset).Detail = CompList.GetByID(detailId);
			return r;
		}

		/// <summary>Whether the user may open the asset's forms: the configured user's rights for the asset type.</summary>
		protected Result ManageTheFormsAccessRights(IAsset asset, out bool openViewer)
		{
			openViewer = CurrentUser.HasAccess(new List<string> { "AssetManagement", "Asset Types", asset.AssetType.AssetType.ToString() });
			return Result.Success;
		}

		/// <summary>Embeds a child applet (the linear viewer) in this viewer's page.</summary>
		protected Result AddChildApplet(string moniker, ref string error, object container, object context, params object[] args)
		{
			Result r = EmbedChildApplet(moniker, args);
			if (r.HasFailed) error = r.ToString();
			return r;
		}

		public virtual Result ExpireAsset(params object[] vals) { return Result.Success; }

		/// <summary>The expire confirmation page's OK: expires with the name and date shown, then back to the viewer.</summary>
		public Result ExpireConfirmRule()
		{
			DateTime date = (DateTime)Converter.StringToObject(GetControlValue("ebExpiredDate"), typeof(DateTime));
			ReturnTo(PreviousViewUrl, PreviousViewTitle);
			return ExpireAsset(Converter.CastToString(GetControlValue("ebExpiredBy")), date);
		}

		public Result ExpireCancelRule() { return ReturnTo(PreviousViewUrl, PreviousViewTitle); }

		public virtual Result OnCreateWO() { return Result.Success; }
		public virtual Result OnCreateServiceInsp() { return Result.Success; }
		public virtual Result OnCreateSR() { return Result.Success; }
		public virtual Result OnCDRAction_CreateBldg() { return Result.Success; }
		public virtual Result OnCDRAction_CreateLic() { return Result.Success; }
		public virtual Result OnCDRAction_CreateCase() { return Result.Success; }
		public virtual Result OnCDRAction_CreatePlan() { return Result.Success; }
		public virtual Result OnCDRAction_CreateProj() { return Result.Success; }
		public virtual Result OnCDRAction_CreateUse() { return Result.Success; }
	}
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>The page of an asset information viewer.</summary>
	public class InfoViewerPage : Page { }
}
