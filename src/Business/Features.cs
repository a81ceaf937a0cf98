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

	/// <summary>A host asset placed on a roadway from FeetFromEntity to FeetToEntity (RWCOMP: COMPKEY the roadway, ASSOCKEY the asset).</summary>
	public interface IRoadwayAsset : IRoadwayAssetBase
	{
		IRoadway Roadway { get; set; }
		double FeetFromEntity { get; set; }
		double FeetToEntity { get; set; }
		double MetersFromEntity { get; set; }
		double MetersToEntity { get; set; }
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
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDateTime { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWCOMP")]
	public class RoadwayAsset : Component, IRoadwayAsset
	{
		private IRoadway roadway;
		private IBaseAsset asset;

		[Column("ATTACHKEY", Key = true)] public int AttachedAssetKey { get; set; }
		[Column("COMPKEY")] public IRoadway Roadway { get { return Ref(ref roadway); } set { roadway = value; } }
		[Column("ASSOCKEY")] public IBaseAsset AssociatedAsset { get { return Ref(ref asset); } set { asset = value; } }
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
		[Column("ICON")] public string SchematicIcon { get; set; } = "NONE";
		[Column("SIDE")] public string Side { get; set; } = "B";
		[Column("EFFDTTM")] public DateTime EffectiveDate { get; set; } = NullDefault.DateTimeDefault;
		[Column("EXPDTTM")] public DateTime ExpireDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;
		private IRoadwayROWP rowp;
	}

	/// <summary>What the placed features of a roadway type's feature types have in common: the roadway, the stretch and a value.</summary>
	public abstract class PlacedFeature : Component
	{
		private IRoadway roadway;

		[Column("COMPKEY")] public IRoadway Roadway { get { return Ref(ref roadway); } set { roadway = value; } }
		[Column("DISTFROMFT")] public double FeetFromEntity { get; set; }
		[Column("DISTTOFT")] public double FeetToEntity { get; set; }
		[Column("DISTFROMM")] public double MetersFromEntity { get; set; }
		[Column("DISTTOM")] public double MetersToEntity { get; set; }
		[Column("CHARVALUE")] public string CharacterFieldValue { get; set; } = "";
		[Column("ROWP")] public IRoadwayROWP RightOfWayPosition { get { return Ref(ref rowp); } set { rowp = value; } }
		[Column("EFFDTTM")] public DateTime EffectiveDate { get; set; } = NullDefault.DateTimeDefault;
		[Column("EXPDTTM")] public DateTime ExpireDateTime { get; set; } = NullDefault.DateTimeDefault;
		private IRoadwayROWP rowp;
	}

	public interface IPlacedFeature : IComponent
	{
		IRoadway Roadway { get; set; }
		double FeetFromEntity { get; set; }
		double FeetToEntity { get; set; }
		double MetersFromEntity { get; set; }
		double MetersToEntity { get; set; }
		string CharacterFieldValue { get; set; }
		IRoadwayROWP RightOfWayPosition { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDateTime { get; set; }
	}

	/// <summary>An attribute value on a stretch of a roadway: text or list value, a number or a date by the attribute type.</summary>
	public interface IRWAttributeBase : IPlacedFeature { IAttributeType AttributeDefinition { get; set; } }

	public interface IRWAttribute : IRWAttributeBase
	{
		int RoadwayAttributeKey { get; set; }
		/// <summary>The attribute type's data type (TEXT, NUMBER, DATE, LIST …), which says which value the attribute has.</summary>
		string AttributeType { get; set; }
		string SchematicIcon { get; set; }
		double FloatFieldValue { get; set; }
		DateTime DateFieldValue { get; set; }
		/// <summary>Replaced by a later value (or cut back by one); kept as history.</summary>
		bool IsExpired { get; set; }
		void CopyFrom(IComponent source);
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWATTR")]
	public class RWAttribute : PlacedFeature, IRWAttribute
	{
		private IAttributeType definition;

		[Column("ATTRKEY", Key = true)] public int RoadwayAttributeKey { get; set; }
		[Column("ATTTYPEKEY")] public IAttributeType AttributeDefinition { get { return Ref(ref definition); } set { definition = value; } }
		[Column("NUMVALUE")] public double FloatFieldValue { get; set; }
		[Column("DATEVALUE")] public DateTime DateFieldValue { get; set; } = NullDefault.DateTimeDefault;
		[Column("ICON")] public string SchematicIcon { get; set; } = "NONE";
		[Column("ISEXPIRED")] public bool IsExpired { get; set; }
		/// <summary>The attribute type's data type, unless set.</summary>
		public string AttributeType { get { return attributeType ?? AttributeDefinition.AttributeType; } set { attributeType = value; } }
		private string attributeType;
	}

	public interface IElementBase : IPlacedFeature { int ElementKey { get; set; } IElementType ElementDefinition { get; set; } }
	public interface IElement : IElementBase { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWELM")]
	public class Element : PlacedFeature, IElement
	{
		private IElementType definition;

		[Column("ELMKEY", Key = true)] public int ElementKey { get; set; }
		[Column("ELMTYPEKEY")] public IElementType ElementDefinition { get { return Ref(ref definition); } set { definition = value; } }
	}

	public interface ILaneBase : IPlacedFeature { int RoadwayLaneKey { get; set; } ILaneType LaneDefinition { get; set; } }
	public interface ILane : ILaneBase
	{
		double StartWidthFeet { get; set; }
		double EndWidthFeet { get; set; }
		double StartWidthMeters { get; set; }
		double EndWidthMeters { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWLN")]
	public class Lane : PlacedFeature, ILane
	{
		private ILaneType definition;

		[Column("LANEKEY", Key = true)] public int RoadwayLaneKey { get; set; }
		[Column("LANETYPEKEY")] public ILaneType LaneDefinition { get { return Ref(ref definition); } set { definition = value; } }
		[Column("STARTWFT")] public double StartWidthFeet { get; set; }
		[Column("ENDWFT")] public double EndWidthFeet { get; set; }
		[Column("STARTWM")] public double StartWidthMeters { get; set; }
		[Column("ENDWM")] public double EndWidthMeters { get; set; }
	}

	public interface IMarkingBase : IPlacedFeature { int RoadwayMarkingKey { get; set; } IMarkingType MarkingDefinition { get; set; } }
	public interface IMarking : IMarkingBase { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWMRK")]
	public class Marking : PlacedFeature, IMarking
	{
		private IMarkingType definition;

		[Column("MRKKEY", Key = true)] public int RoadwayMarkingKey { get; set; }
		[Column("MRKTYPEKEY")] public IMarkingType MarkingDefinition { get { return Ref(ref definition); } set { definition = value; } }
	}

	/// <summary>The placed features of one roadway (and of one feature type).</summary>
	public interface IPlacedFeatureCollection : IComponentCollection { int Roadway { get; set; } }

	public interface IRoadwayAssetCollection : IPlacedFeatureCollection
	{
		/// <summary>The roadway's assets of a host asset type.</summary>
		Result GetRoadwayAssets(int roadwayKey, int assetType);
	}

	public class RoadwayAssetCollection : ComponentCollection<IRoadwayAsset>, IRoadwayAssetCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }

		public Result GetRoadwayAssets(int roadwayKey, int assetType)
		{
			Roadway = roadwayKey;
			Welririx.Core.Data.DBOperativeCollection ops = new Welririx.Core.Data.DBOperativeCollection();
			ops.Add(new Welririx.Core.Data.IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.AssetType.AssetType", assetType));
			return Load(ops);
		}
	}

	public interface IRWAttributeCollection : IPlacedFeatureCollection { int AttributeDefinition { get; set; } }
	public class RWAttributeCollection : ComponentCollection<IRWAttribute>, IRWAttributeCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("ATTTYPEKEY")] public int AttributeDefinition { get; set; }
	}

	public interface IElementCollection : IPlacedFeatureCollection { int ElementDefinition { get; set; } }
	public class ElementCollection : ComponentCollection<IElement>, IElementCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("ELMTYPEKEY")] public int ElementDefinition { get; set; }
	}

	public interface ILaneCollection : IPlacedFeatureCollection { int LaneDefinition { get; set; } }
	public class LaneCollection : ComponentCollection<ILane>, ILaneCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("LANETYPEKEY")] public int LaneDefinition { get; set; }
	}

	public interface IMarkingCollection : IPlacedFeatureCollection { int MarkingDefinition { get; set; } }
	public class MarkingCollection : ComponentCollection<IMarking>, IMarkingCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("MRKTYPEKEY")] public int MarkingDefinition { get; set; }
	}
}
