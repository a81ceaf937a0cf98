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
	public interface IAssetBase : IComponent
	{
		int AssetKey { get; set; }
		IAssetTypeBase AssetType { get; set; }
		string ID { get; set; }
		string UnitDesc { get; set; }
		string UnitType { get; set; }
		DateTime ExpireDateTime { get; set; }
		Employee ExpiredBy { get; }
		/// <summary>The asset's ID as shown to users.</summary>
		string GetFormattedAssetID();
	}

	public interface IBaseAsset : IAssetBase { }

	/// <summary>The host's view of an asset: its type's own component (Detail), its expiry date, its work orders.</summary>
	public interface IAsset : IBaseAsset
	{
		IComponent Detail { get; }
		DateTime ExpireDate { get; set; }
		IEnumerable<IWorkOrder> WorkOrders { get; }
	}

	/// <summary>The moniker Welririx.AssetManagement.Asset.</summary>
	[Table("ASSETMANAGEMENT.COMP"), Moniker("Welririx.AssetManagement.Asset")]
	public class BaseAsset : Component, IAsset
	{
		/// <summary>The components of the asset types that have their own (roadways), by asset type.</summary>
		private static readonly Dictionary<int, string> details = new Dictionary<int, string> { { 100, "Welririx.AssetManagement.Roadway.Roadway" } };
		private IComponent detail;

		private IAssetTypeBase assetType;

		[Column("COMPKEY", Key = true)] public int AssetKey { get; set; }
		[Column("COMPTYPE")] public IAssetTypeBase AssetType { get { return Ref(ref assetType); } set { assetType = value; } }
		[Column("UNITID", ID = true)] public string ID { get; set; } = "";
		[Column("UNITDESC")] public string UnitDesc { get; set; } = "";
		[Column("UNITTYPE")] public string UnitType { get; set; } = "";
		[Column("EXPDTTM")] public DateTime ExpireDateTime { get; set; } = NullDefault.DateTimeDefault;
		public Employee ExpiredBy { get; } = new Employee { EmployeeID = "" };
		/// <summary>Who expired the asset, as stored: ExpiredBy's employee ID.</summary>
		[Column("EXPBY")] public string ExpiredByEmployeeID { get { return ExpiredBy.EmployeeID ?? ""; } set { ExpiredBy.EmployeeID = value; } }

		public DateTime ExpireDate { get { return ExpireDateTime; } set { ExpireDateTime = value; } }
		public string GetFormattedAssetID() { return ID; }

		/// <summary>The asset's own component of its type, loaded by the asset's key; the asset itself for other types.</summary>
		public IComponent Detail
		{
			get
			{
				string moniker;
				if (detail == null && details.TryGetValue(AssetType.AssetType, out moniker))
				{
					detail = ServerApp.NewComponent(moniker);
					((BaseAsset)detail).AssetKey = AssetKey;
					detail.Load();
				}
				return detail ?? this;
			}
			set { detail = value; }
		}

		/// <summary>The work-management module is not part of this stand-in host, so no asset has work orders.</summary>
		public IEnumerable<IWorkOrder> WorkOrders { get { return new IWorkOrder[0]; } }
	}
}

namespace Welririx.WorkManagement
{
	/// <summary>Stand-in declaration: a work order of the work-management module, which this host does not have (see OtherModules.cs).</summary>
	public interface IWorkOrder : IComponent
	{
		bool IsCompleted { get; }
		int WorkOrderNumber { get; }
		IActivityDefinition Activity { get; }
		Welririx.AssetManagement.IAsset Asset { get; }
		DateTime ScheduledDateTime { get; }
		DateTime CompletedDateTime { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}
}
