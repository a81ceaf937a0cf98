/*
 * Defines the feature types a roadway type has (element, marking, lane and attribute types) on one
 * abstract base, FeatureType, which maps their shared columns. Each concrete class adds only its
 * own table and its Key column. The interfaces mirror this split: IFeatureType carries the shared
 * members and each kind's Base interface carries its key. Every collection selects by an integer
 * roadway type key. AttributeType also stores a data type, a length and a decimals count, and
 * shows its data type to IAttributeType under another name.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>What the kinds of feature a roadway type defines have in common: a code unique within the roadway type,
	/// how a feature is placed (AttachmentMethod, RightOfWayPositioningTrait), whether it needs a value, its detail page
	/// and the table that validates its value.</summary>
	public interface IFeatureType : IComponent
	{
		IRoadwayType RoadwayType { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		string AttachmentMethod { get; set; }
		string RightOfWayPositioningTrait { get; set; }
		bool IsValueRequired { get; set; }
		string DetailPage { get; set; }
		int ValidationList { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
		void CopyFrom(IComponent source);
	}

	/// <summary>
	/// The base declares no Key column and implements no interface. Each subclass here adds a Key
	/// column and declares its interface, which these public properties then fulfil.
	/// </summary>
	public abstract class FeatureType : Component
	{
		private IRoadwayType roadwayType;

		/// <summary>
		/// Both RWTYPEKEY and CODE are marked Unique, so the same code is allowed under another
		/// roadway type.
		/// </summary>
		[Column("RWTYPEKEY", Unique = true)] public IRoadwayType RoadwayType { get { return Ref(ref roadwayType); } set { roadwayType = value; } }
		[Column("CODE", Unique = true)] public string Code { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("ATTACHMETH")] public string AttachmentMethod { get; set; } = "";
		[Column("ROWPTRAIT")] public string RightOfWayPositioningTrait { get; set; } = "";
		[Column("VALREQ")] public bool IsValueRequired { get; set; }
		[Column("DETAILPG")] public string DetailPage { get; set; } = "";
		/// <summary>
		/// The validation table's key is kept as a plain int, not a reference resolved through Ref.
		/// </summary>
		[Column("VALLIST")] public int ValidationList { get; set; }
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IFeatureTypeCollection : IComponentCollection
	{
		int RoadwayType { get; set; }
	}

	/// <summary>
	/// IElementTypeBase and IFeatureType both declare DetailPage. IElementType's new member hides
	/// both, so a call through IElementType is not ambiguous, and ElementType's one inherited
	/// DetailPage fulfils all three.
	/// </summary>
	public interface IElementTypeBase : IComponent { int ElementKey { get; set; } string DetailPage { get; set; } }
	public interface IElementType : IFeatureType, IElementTypeBase
	{
		new string DetailPage { get; set; }
		/// <summary>The right-of-way positioning trait (A any, R required, N none).</summary>
		string RightOfWayPosition { get; }
	}
	public interface IElementTypeCollection : IFeatureTypeCollection { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWELMTYPE")]
	public class ElementType : FeatureType, IElementType
	{
		public static readonly string ComponentName = typeof(ElementType).FullName;
		[Column("ELMTYPEKEY", Key = true)] public int ElementKey { get; set; }
		/// <summary>
		/// A read-only mirror of RightOfWayPositioningTrait with no column of its own, so setting
		/// the trait changes it too.
		/// </summary>
		public string RightOfWayPosition { get { return RightOfWayPositioningTrait; } }
	}

	public class ElementTypeCollection : ComponentCollection<IElementType>, IElementTypeCollection
	{
		public static readonly string ComponentName = typeof(ElementTypeCollection).FullName;
		/// <summary>
		/// This RoadwayType is an int, while FeatureType.RoadwayType is a reference; the marking,
		/// lane and attribute collections below follow the same pattern.
		/// </summary>
		[Column("RWTYPEKEY")] public int RoadwayType { get; set; }
	}

	public interface IMarkingTypeBase : IComponent { int MarkingKey { get; set; } }
	/// <summary>
	/// A marking type adds nothing to IFeatureType but its key, and likewise for a lane type.
	/// </summary>
	public interface IMarkingType : IFeatureType, IMarkingTypeBase { }
	public interface IMarkingTypeCollection : IFeatureTypeCollection { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWMRKTYPE")]
	public class MarkingType : FeatureType, IMarkingType
	{
		public static readonly string ComponentName = typeof(MarkingType).FullName;
		[Column("MRKTYPEKEY", Key = true)] public int MarkingKey { get; set; }
	}

	public class MarkingTypeCollection : ComponentCollection<IMarkingType>, IMarkingTypeCollection
	{
		public static readonly string ComponentName = typeof(MarkingTypeCollection).FullName;
		[Column("RWTYPEKEY")] public int RoadwayType { get; set; }
	}

	public interface ILaneTypeBase : IComponent { int LaneKey { get; set; } }
	public interface ILaneType : IFeatureType, ILaneTypeBase { }
	public interface ILaneTypeCollection : IFeatureTypeCollection { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWLANETYPE")]
	public class LaneType : FeatureType, ILaneType
	{
		public static readonly string ComponentName = typeof(LaneType).FullName;
		[Column("LANETYPEKEY", Key = true)] public int LaneKey { get; set; }
	}

	public class LaneTypeCollection : ComponentCollection<ILaneType>, ILaneTypeCollection
	{
		public static readonly string ComponentName = typeof(LaneTypeCollection).FullName;
		[Column("RWTYPEKEY")] public int RoadwayType { get; set; }
	}

	/// <summary>An attribute type also says what kind of value it holds (IAttributeType.AttributeType).</summary>
	public interface IAttributeTypeBase : IComponent { int AttributeTypeKey { get; set; } }

	public interface IAttributeType : IFeatureType, IAttributeTypeBase
	{
		string AttributeType { get; set; }
		/// <summary>The most characters (digits) a value has; 0 for no limit.</summary>
		int AttributeLength { get; set; }
		int Decimals { get; set; }
	}
	public interface IAttributeTypeCollection : IFeatureTypeCollection { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWATTTYPE")]
	public class AttributeType : FeatureType, IAttributeType
	{
		public static readonly string ComponentName = typeof(AttributeType).FullName;
		[Column("ATTTYPEKEY", Key = true)] public int AttributeTypeKey { get; set; }
		/// <summary>
		/// The DATATYPE column backs IAttributeType.AttributeType. RWAttribute reads it through
		/// that interface when its own AttributeType has not been set.
		/// </summary>
		[Column("DATATYPE")] public string DataType { get; set; } = "";
		[Column("ATTRLEN")] public int AttributeLength { get; set; }
		[Column("DECIMALS")] public int Decimals { get; set; }
		/// <summary>
		/// This is implemented explicitly because C# does not allow a member to share its enclosing
		/// type's name, so the class cannot have a public member called AttributeType.
		/// </summary>
		string IAttributeType.AttributeType { get { return DataType; } set { DataType = value; } }
	}

	public class AttributeTypeCollection : ComponentCollection<IAttributeType>, IAttributeTypeCollection
	{
		public static readonly string ComponentName = typeof(AttributeTypeCollection).FullName;
		[Column("RWTYPEKEY")] public int RoadwayType { get; set; }
	}
}
