// Stand-in for the host platform (Welririx.AssetManagement): the host's asset types (ASSETMANAGEMENT.COMPTYPE)
// and the list of them that the asset type picker offers.
using System.Collections.Generic;
using System.Linq;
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

	public class AssetTypeBaseCollection : ComponentCollection<IAssetTypeBase> { }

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

	/// <summary>The agency's asset types, from ASSETMANAGEMENT.COMPTYPE.</summary>
	public class AssetList : IAssetList
	{
		public string ListId { get; set; }

		public AssetTypeList CreateAssetTypeList()
		{
			AssetTypeBaseCollection types = new AssetTypeBaseCollection();
			types.Load();
			return new AssetTypeList { PurchasedAssetTypes = types.Select(t => new AssetTypeListItem { AssetType = t.AssetType, FullDisplayName = t.Code + " - " + t.Description }).ToList() };
		}
	}
}
