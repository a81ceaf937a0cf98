using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A kind of distance marker (mile posts, stations …) with the unit its markers count in.</summary>
	public interface IDistanceMarkerType : IComponent
	{
		int DistMarkTypeKey { get; set; }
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
		public static readonly string ComponentName = typeof(DistanceMarkerType).FullName;
		private IRoadwayType roadwayType;

		[Column("DMTYPEKEY", Key = true)] public int DistMarkTypeKey { get; set; }
		/// <summary>Marker types are not tied to a roadway type: nothing stores this.</summary>
		public IRoadwayType RoadwayType { get { return Ref(ref roadwayType); } set { roadwayType = value; } }
		[Column("CODE", Unique = true, ID = true)] public string Code { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("UOM")] public string UnitOfMeasure { get; set; } = "";
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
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
		[Column("DMTYPEKEY", Unique = true)] public IDistanceMarkerType DistMarkTypeKey { get { return Ref(ref type); } set { type = value; } }
		[Column("NAME", Unique = true)] public string Name { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IDistanceMarkerCollection : IComponentCollection
	{
		int DistMarkTypeKey { get; set; }
	}

	public class DistanceMarkerCollection : ComponentCollection<IDistanceMarker>, IDistanceMarkerCollection
	{
		public static readonly string ComponentName = typeof(DistanceMarkerCollection).FullName;
		[Column("DMTYPEKEY")] public int DistMarkTypeKey { get; set; }
	}
}
