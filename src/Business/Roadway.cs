using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A roadway: an asset (type 100) of a roadway type, from its start distance over its length.</summary>
	public interface IRoadway : IComponent
	{
		int AssetKey { get; set; }
		string ID { get; set; }
		IRoadwayType RoadwayDefinition { get; set; }
		double StartDistanceFeet { get; set; }
		double RoadwayLengthInFeet { get; set; }
		DateTime ExpireDateTime { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWROAD")]
	public class Roadway : Component, IRoadway
	{
		public static readonly string ComponentName = typeof(Roadway).FullName;
		private IRoadwayType definition;

		[Column("COMPKEY", Key = true)] public int AssetKey { get; set; }
		[Column("RWID", ID = true)] public string ID { get; set; } = "";
		[Column("RWTYPEKEY")] public IRoadwayType RoadwayDefinition { get { return Ref(ref definition); } set { definition = value; } }
		[Column("STARTFT")] public double StartDistanceFeet { get; set; }
		[Column("LENGTHFT")] public double RoadwayLengthInFeet { get; set; }
		[Column("EXPDTTM")] public DateTime ExpireDateTime { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IRoadwayCollection : IComponentCollection
	{
		int RoadwayDefinition { get; set; }
	}

	public class RoadwayCollection : ComponentCollection<IRoadway>, IRoadwayCollection
	{
		public static readonly string ComponentName = typeof(RoadwayCollection).FullName;

		/// <summary>The roadways of one roadway type.</summary>
		[Column("RWTYPEKEY")] public int RoadwayDefinition { get; set; }
	}
}
