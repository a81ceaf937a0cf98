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

	[Table("ASSETMANAGEMENT.COMPTYPE")]
	public class AssetTypeBase : Component, IAssetTypeBase
	{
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
