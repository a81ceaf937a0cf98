using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A right-of-way position of a roadway type; positions nest under a parent position (parent key 1: none).</summary>
	public interface IRoadwayROWP : IComponent
	{
		int ROWPKey { get; set; }
		string ROWP { get; set; }
		string Description { get; set; }
		string ReverseROWP { get; set; }
		IRoadwayType RoadwayType { get; set; }
		IRoadwayROWP ROWPParent { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
		void CopyFrom(IComponent source);
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWROWP")]
	public class RoadwayROWP : Component, IRoadwayROWP
	{
		public static readonly string ComponentName = typeof(RoadwayROWP).FullName;
		private IRoadwayType roadwayType;
		private IRoadwayROWP parent;

		[Column("ROWPKEY", Key = true)] public int ROWPKey { get; set; }
		/// <summary>The position's code (IRoadwayROWP.ROWP), unique within the roadway type.</summary>
		[Column("ROWP", Unique = true, ID = true)] public string Code { get; set; } = "";
		string IRoadwayROWP.ROWP { get { return Code; } set { Code = value; } }
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("REVROWP")] public string ReverseROWP { get; set; } = "";
		[Column("RWTYPEKEY", Unique = true, ID = true)] public IRoadwayType RoadwayType { get { return Ref(ref roadwayType); } set { roadwayType = value; } }
		/// <summary>The position this one nests under; key 1 (the default) is the top level of the roadway type.</summary>
		[Column("PARENTKEY")] public IRoadwayROWP ROWPParent { get { return parent ?? (parent = new RoadwayROWP { ROWPKey = 1 }); } set { parent = value; } }
		[Column("ADDBY")] public string AddedBy { get; set; } = "";
		[Column("ADDDTTM")] public DateTime AddedDateTime { get; set; } = NullDefault.DateTimeDefault;

		/// <summary>By key; a position with no key yet is looked up by its code alone.</summary>
		public override Result Load() { return ROWPKey > 0 ? base.Load() : LoadBy("Code"); }
	}

	public interface IRoadwayROWPCollection : IComponentCollection
	{
		int RoadwayType { get; set; }
		int ROWPParent { get; set; }
	}

	public class RoadwayROWPCollection : ComponentCollection<IRoadwayROWP>, IRoadwayROWPCollection
	{
		public static readonly string ComponentName = typeof(RoadwayROWPCollection).FullName;
		[Column("RWTYPEKEY")] public int RoadwayType { get; set; }
		/// <summary>0: any parent.</summary>
		[Column("PARENTKEY")] public int ROWPParent { get; set; }
	}
}
