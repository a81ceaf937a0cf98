// Stand-in for the host platform (Welririx.AssetManagement): the host's asset types (ASSETMANAGEMENT.COMPTYPE),
// and the asset list whose purchased asset types stand in for the host's licensing: none is purchased.
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
	public interface IAssetTypeBase : IComponent
	{
		int AssetType { get; set; }
		string Code { get; set; }
		string Description { get; set; }
	}

	public enum AssetTypeAccessType { View, Add, Edit, Delete }

	/// <summary>An asset type as the host's forms see it: with the user's access to its work orders.</summary>
	public interface IAssetType : IAssetTypeBase
	{
		bool HasWorkOrderAccess(AssetTypeAccessType access);
	}

	public interface IAssetTypeCollection : IComponentCollection { }

	public class AssetTypeCollection : ComponentCollection<IAssetTypeBase>, IAssetTypeCollection { }

	[Table("ASSETMANAGEMENT.COMPTYPE")]
	public class AssetTypeBase : Component, IAssetType
	{
		/// <summary>Work orders belong to the work-management module, which this host does not have.</summary>
		public bool HasWorkOrderAccess(AssetTypeAccessType access) { return false; }

		[Column("COMPTYPE", Key = true)] public int AssetType { get; set; }
		[Column("CODE", ID = true)] public string Code { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	public class AssetTypeListItem
	{
		public int AssetType { get; set; }
		public string FullDisplayName { get; set; }
	}

	public class AssetTypeList
	{
		public IEnumerable<AssetTypeListItem> PurchasedAssetTypes { get; set; }
	}

	public interface IAssetList
	{
		string ListId { get; set; }
		AssetTypeList CreateAssetTypeList();
	}

	/// <summary>Stands in for the licensing of asset types: no asset type is purchased.</summary>
	public class AssetList : IAssetList
	{
		public string ListId { get; set; }
		public AssetTypeList CreateAssetTypeList() { return new AssetTypeList { PurchasedAssetTypes = new AssetTypeListItem[0] }; }
	}
}
