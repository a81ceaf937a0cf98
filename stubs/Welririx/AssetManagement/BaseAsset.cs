// Stand-in for the host platform (Welririx.AssetManagement): the host's assets (ASSETMANAGEMENT.COMP). Every asset,
// a roadway among them (asset type 100), has a row here with its ID, description, unit type and expiry; a module's
// own asset component derives from BaseAsset and adds its own table on the same key.
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.WorkManagement;

namespace Welririx.AssetManagement
{
	public interface IBaseAsset : IComponent
	{
		int AssetKey { get; set; }
		IAssetTypeBase AssetType { get; set; }
		string ID { get; set; }
		string UnitDesc { get; set; }
		DateTime ExpireDateTime { get; set; }
		Employee ExpiredBy { get; }
	}

	/// <summary>The host's view of an asset: its work orders.</summary>
	public interface IAsset : IBaseAsset
	{
		IEnumerable<IWorkOrder> WorkOrders { get; }
	}

	[Table("ASSETMANAGEMENT.COMP")]
	public class BaseAsset : Component, IAsset
	{
		private IAssetTypeBase assetType;

		[Column("COMPKEY", Key = true)] public int AssetKey { get; set; }
		[Column("COMPTYPE")] public IAssetTypeBase AssetType { get { return Ref(ref assetType); } set { assetType = value; } }
		[Column("UNITID", ID = true)] public string ID { get; set; } = "";
		[Column("UNITDESC")] public string UnitDesc { get; set; } = "";
		[Column("EXPDTTM")] public DateTime ExpireDateTime { get; set; } = NullDefault.DateTimeDefault;
		public Employee ExpiredBy { get; } = new Employee { EmployeeID = "" };
		/// <summary>Who expired the asset, as stored: ExpiredBy's employee ID.</summary>
		[Column("EXPBY")] public string ExpiredByEmployeeID { get { return ExpiredBy.EmployeeID ?? ""; } set { ExpiredBy.EmployeeID = value; } }

		/// <summary>The work-management module is not part of this stand-in host, so no asset has work orders.</summary>
		public IEnumerable<IWorkOrder> WorkOrders { get { return new IWorkOrder[0]; } }
	}
}

namespace Welririx.WorkManagement
{
	/// <summary>Stand-in declaration: a work order of the work-management module, which this host does not have.</summary>
	public interface IWorkOrder
	{
		bool IsCompleted { get; }
	}
}
