using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A kind of roadway; its feature types (elements, markings, lanes, attributes, assets, right-of-way positions) hang under it.</summary>
	public interface IRoadwayType : IComponent
	{
		int RoadwayTypeKey { get; set; }
		string RoadwayType { get; set; }
		string Description { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWTYPE")]
	public class RoadwayType : Component, IRoadwayType
	{
		public static readonly string ComponentName = typeof(RoadwayType).FullName;

		[Column("RWTYPEKEY", Key = true)] public int RoadwayTypeKey { get; set; }
		/// <summary>The type's code (IRoadwayType.RoadwayType); no two types share one.</summary>
		[Column("RWTYPE", Unique = true)] public string Code { get; set; } = "";
		string IRoadwayType.RoadwayType { get { return Code; } set { Code = value; } }
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IRoadwayTypeCollection : IComponentCollection
	{
		int RoadwayTypeKey { get; set; }
		IRoadwayTypeCollection OrderedRoadwayTypeCollection();
	}

	public class RoadwayTypeCollection : ComponentCollection<IRoadwayType>, IRoadwayTypeCollection
	{
		public static readonly string ComponentName = typeof(RoadwayTypeCollection).FullName;

		/// <summary>0 loads every type.</summary>
		[Column("RWTYPEKEY")] public int RoadwayTypeKey { get; set; }

		/// <summary>The same types in the order of their codes.</summary>
		public IRoadwayTypeCollection OrderedRoadwayTypeCollection()
		{
			RoadwayTypeCollection ordered = new RoadwayTypeCollection { RoadwayTypeKey = RoadwayTypeKey };
			foreach (IRoadwayType type in items.OrderBy(t => t.RoadwayType, StringComparer.OrdinalIgnoreCase)) ordered.Add(type);
			return ordered;
		}
	}
}
