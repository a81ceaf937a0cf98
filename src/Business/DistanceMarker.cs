/*
 * Maps three linked records: distance marker types (RWDMTYPE), the named markers of each type
 * (RWDM), and markers placed on a roadway (RWATTDM). Table and Column attributes tie each class to
 * its table, and each class has an interface and a collection whose integer Column properties hold
 * the keys it selects by. A placed marker refers to its roadway, marker type and marker through
 * reference properties resolved by the base class's Ref. It stores its stretch in both feet and
 * metres, along with the numbering it stands for, and can raise two named business signals.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A kind of distance marker (mile posts, stations …) with the unit its markers count in.</summary>
	public interface IDistanceMarkerTypeBase : IComponent { int DistMarkTypeKey { get; set; } }

	public interface IDistanceMarkerType : IDistanceMarkerTypeBase
	{
		IRoadwayType RoadwayType { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		string UnitOfMeasure { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
		void CopyFrom(IComponent source);
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWDMTYPE")]
	public class DistanceMarkerType : Component, IDistanceMarkerType
	{
		/// <summary>
		/// Computed with typeof, so it follows the class's full name:
		/// "Welririx.AssetManagement.Roadway.DistanceMarkerType".
		/// </summary>
		public static readonly string ComponentName = typeof(DistanceMarkerType).FullName;
		private IRoadwayType roadwayType;

		[Column("DMTYPEKEY", Key = true)] public int DistMarkTypeKey { get; set; }
		/// <summary>Marker types are not tied to a roadway type: nothing stores this.</summary>
		public IRoadwayType RoadwayType { get { return Ref(ref roadwayType); } set { roadwayType = value; } }
		/// <summary>
		/// It is the only Unique column of the type, so a code can't repeat across marker types,
		/// whatever roadway type they are listed under.
		/// </summary>
		[Column("CODE", Unique = true, ID = true)] public string Code { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		/// <summary>
		/// A free string that nothing here checks against a list of units.
		/// </summary>
		[Column("UOM")] public string UnitOfMeasure { get; set; } = "";
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		/// <summary>
		/// Starts at the framework's null-date default rather than the current time, so a type
		/// stays without an add time until one is set.
		/// </summary>
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IDistanceMarkerTypeCollection : IComponentCollection
	{
		int RoadwayType { get; set; }
	}

	public class DistanceMarkerTypeCollection : ComponentCollection<IDistanceMarkerType>, IDistanceMarkerTypeCollection
	{
		public static readonly string ComponentName = typeof(DistanceMarkerTypeCollection).FullName;
		/// <summary>The roadway type the marker types are listed under; every type serves every roadway type.</summary>
		public int RoadwayType { get; set; }
	}

	/// <summary>A named marker of a distance marker type; names are unique within the type.</summary>
	public interface IDistanceMarker : IComponent
	{
		int DistanceMarkerKey { get; set; }
		IDistanceMarkerType DistMarkTypeKey { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
		void CopyFrom(IComponent source);
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWDM")]
	public class DistanceMarker : Component, IDistanceMarker
	{
		public static readonly string ComponentName = typeof(DistanceMarker).FullName;
		private IDistanceMarkerType type;

		[Column("DMKEY", Key = true)] public int DistanceMarkerKey { get; set; }
		/// <summary>
		/// Both DMTYPEKEY and NAME are marked Unique; together they make the pair unique, so the
		/// same name can appear under another marker type.
		/// </summary>
		[Column("DMTYPEKEY", Unique = true)] public IDistanceMarkerType DistMarkTypeKey { get { return Ref(ref type); } set { type = value; } }
		[Column("NAME", Unique = true)] public string Name { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IDistanceMarkerCollection : IComponentCollection
	{
		int DistMarkTypeKey { get; set; }
		/// <summary>
		/// A typed indexer over the loaded markers, so callers get IDistanceMarker without a cast.
		/// </summary>
		IDistanceMarker this[int index] { get; }
	}

	public class DistanceMarkerCollection : ComponentCollection<IDistanceMarker>, IDistanceMarkerCollection
	{
		public static readonly string ComponentName = typeof(DistanceMarkerCollection).FullName;
		/// <summary>
		/// This is a plain int, not DistanceMarker's reference property on the same column, so a
		/// collection filters by the raw type key.
		/// </summary>
		[Column("DMTYPEKEY")] public int DistMarkTypeKey { get; set; }
	}
}

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A distance marker placed on a roadway at FeetFromEntity (to FeetToEntity).</summary>
	public interface IAttachedDistanceMarkerBase : IComponent { IDistanceMarkerType DistanceMarkerType { get; set; } }

	public interface IAttachedDistanceMarker : IAttachedDistanceMarkerBase, ILinearFeature
	{
		int AttachedDistMarkKey { get; set; }
		IDistanceMarker DistanceMarker { get; set; }
		/// <summary>The numbering of the stretch the marker stands for (mile 5 to 6).</summary>
		double DistanceMarkerFrom { get; set; }
		double DistanceMarkerTo { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
		/// <summary>The business events of a new marker: its labels worked out, and whether it has a distance marker park.</summary>
		Result FireSignalDMLabelLogic();
		Result FireSignalHasDMPark();
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWATTDM")]
	public class AttachedDistanceMarker : Component, IAttachedDistanceMarker
	{
		private IRoadway roadway;
		private IDistanceMarkerType type;
		private IDistanceMarker marker;

		[Column("ATTDMKEY", Key = true)] public int AttachedDistMarkKey { get; set; }
		/// <summary>
		/// Roadway and the stretch and date properties below are not declared on
		/// IAttachedDistanceMarker itself; they fulfil its ILinearFeature members.
		/// </summary>
		[Column("COMPKEY")] public IRoadway Roadway { get { return Ref(ref roadway); } set { roadway = value; } }
		[Column("DMTYPEKEY")] public IDistanceMarkerType DistanceMarkerType { get { return Ref(ref type); } set { type = value; } }
		[Column("DMKEY")] public IDistanceMarker DistanceMarker { get { return Ref(ref marker); } set { marker = value; } }
		/// <summary>
		/// The feet and metre columns are separate, and nothing here converts between them (1 ft =
		/// 0.3048 m, so 1000 ft is 304.8 m). A change to one unit has to be matched in the other by
		/// whoever sets it.
		/// </summary>
		[Column("DISTFROMFT")] public double FeetFromEntity { get; set; }
		[Column("DISTTOFT")] public double FeetToEntity { get; set; }
		[Column("DISTFROMM")] public double MetersFromEntity { get; set; }
		[Column("DISTTOM")] public double MetersToEntity { get; set; }
		/// <summary>
		/// This numbering is separate from the position on the roadway. A marker at 5280 to 10560
		/// ft can stand for mile 1 to 2.
		/// </summary>
		[Column("DMFROM")] public double DistanceMarkerFrom { get; set; }
		[Column("DMTO")] public double DistanceMarkerTo { get; set; }
		/// <summary>
		/// Both dates start at the null-date default, meaning no effective or expiry date has been
		/// set.
		/// </summary>
		[Column("EFFDTTM")] public DateTime EffectiveDate { get; set; } = NullDefault.DateTimeDefault;
		[Column("EXPDTTM")] public DateTime ExpireDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;

		/// <summary>
		/// Each method raises the named signal on this component through the base FireSignal and
		/// returns its Result. The names are strings matched at run time and are not checked by the
		/// compiler.
		/// </summary>
		public Result FireSignalDMLabelLogic() { return FireSignal("DMLabelLogic"); }
		public Result FireSignalHasDMPark() { return FireSignal("HasDMPark"); }
	}

	public interface IAttachedDistanceMarkerCollection : IComponentCollection
	{
		int Roadway { get; set; }
		int DistanceMarkerType { get; set; }
		int DistanceMarker { get; set; }
	}

	public class AttachedDistanceMarkerCollection : ComponentCollection<IAttachedDistanceMarker>, IAttachedDistanceMarkerCollection
	{
		/// <summary>
		/// These are raw keys, unlike the reference properties on AttachedDistanceMarker, so a
		/// collection selects by roadway, marker type or marker key.
		/// </summary>
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("DMTYPEKEY")] public int DistanceMarkerType { get; set; }
		[Column("DMKEY")] public int DistanceMarker { get; set; }
	}
}
