/*
 * Maps rows of RWCOMP, each the placement of one host asset on one roadway, with its stretch along
 * the road in feet and metres, cross-road offsets, side, schematic icon and dates. The roadway,
 * host asset and right-of-way position are kept in private fields and read back through Ref, and
 * the other columns are plain properties. RoadwayAssetCollection loads the placements of one
 * roadway, narrowed to one host asset type.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	public interface IRoadwayAssetBase : IComponent
	{
		int AttachedAssetKey { get; set; }
		IBaseAsset AssociatedAsset { get; set; }
	}

	/// <summary>A host asset placed on a roadway from FeetFromEntity to FeetToEntity (RWCOMP: COMPKEY the roadway, ASSOCKEY the asset; an asset is placed on a roadway once).</summary>
	public interface IRoadwayAsset : IRoadwayAssetBase, ILinearFeature
	{
		/// <summary>The cross-road place: from and to, from the roadway's centre line.</summary>
		double RWFromFeet { get; set; }
		double RWToFeet { get; set; }
		double RWFromMeters { get; set; }
		double RWToMeters { get; set; }
		bool IsExpired { get; set; }
		IRoadwayROWP RightOfWayPosition { get; set; }
		/// <summary>The symbol the viewer's schematic shows (NONE, INTERSECTION, INTERCHANGE …) and on which side (L, R, B).</summary>
		string SchematicIcon { get; set; }
		string Side { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWCOMP")]
	public class RoadwayAsset : Component, IRoadwayAsset
	{
		private IRoadway roadway;
		private IBaseAsset asset;

		/// <summary>
		/// ATTACHKEY identifies the placement row, and COMPKEY and ASSOCKEY are also marked Unique.
		/// </summary>
		[Column("ATTACHKEY", Key = true)] public int AttachedAssetKey { get; set; }
		[Column("COMPKEY", Unique = true)] public IRoadway Roadway { get { return Ref(ref roadway); } set { roadway = value; } }
		[Column("ASSOCKEY", Unique = true)] public IBaseAsset AssociatedAsset { get { return Ref(ref asset); } set { asset = value; } }
		/// <summary>
		/// This is the stretch along the roadway. The roadway tools write the metre columns as the
		/// feet times 0.3048, so the two pairs agree only when they are set together.
		/// </summary>
		[Column("DISTFROMFT")] public double FeetFromEntity { get; set; }
		[Column("DISTTOFT")] public double FeetToEntity { get; set; }
		[Column("DISTFROMM")] public double MetersFromEntity { get; set; }
		[Column("DISTTOM")] public double MetersToEntity { get; set; }
		[Column("RWFROMFT")] public double RWFromFeet { get; set; }
		[Column("RWTOFT")] public double RWToFeet { get; set; }
		[Column("RWFROMM")] public double RWFromMeters { get; set; }
		[Column("RWTOM")] public double RWToMeters { get; set; }
		[Column("ISEXPIRED")] public bool IsExpired { get; set; }
		[Column("ROWP")] public IRoadwayROWP RightOfWayPosition { get { return Ref(ref rowp); } set { rowp = value; } }
		/// <summary>
		/// A new placement starts with no icon and side B. The reverse tool swaps only L and R, so
		/// B stays as it is.
		/// </summary>
		[Column("ICON")] public string SchematicIcon { get; set; } = "NONE";
		[Column("SIDE")] public string Side { get; set; } = "B";
		[Column("EFFDTTM")] public DateTime EffectiveDate { get; set; } = NullDefault.DateTimeDefault;
		[Column("EXPDTTM")] public DateTime ExpireDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;
		private IRoadwayROWP rowp;
	}

	public interface IRoadwayAssetCollection : IPlacedFeatureCollection
	{
		/// <summary>The roadway's assets of a host asset type.</summary>
		Result GetRoadwayAssets(int roadwayKey, int assetType);
	}

	public class RoadwayAssetCollection : ComponentCollection<IRoadwayAsset>, IRoadwayAssetCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }

		/// <summary>
		/// Setting Roadway before Load makes COMPKEY a filter. The operative then adds the asset
		/// type, compared along the property path from each placement's host asset. Roadway keeps
		/// the key after the call.
		/// </summary>
		public Result GetRoadwayAssets(int roadwayKey, int assetType)
		{
			Roadway = roadwayKey;
			Welririx.Core.Data.DBOperativeCollection ops = new Welririx.Core.Data.DBOperativeCollection();
			ops.Add(new Welririx.Core.Data.IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.AssetType.AssetType", assetType));
			return Load(ops);
		}
	}
}
