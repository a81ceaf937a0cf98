using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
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

		/// <summary>Whether a feature of the same kind is already placed with this one's values of the properties.</summary>
		protected Result PlacedAlready(params string[] properties)
		{
			PlacedFeature placed = (PlacedFeature)Activator.CreateInstance(GetType());
			placed.CopyFrom(this);
			return placed.LoadBy(properties);
		}
	}

	/// <summary>What every feature placed on a roadway has: the roadway, the stretch in feet and metres, when it is in effect.</summary>
	public interface ILinearFeature : IComponent
	{
		IRoadway Roadway { get; set; }
		double FeetFromEntity { get; set; }
		double FeetToEntity { get; set; }
		double MetersFromEntity { get; set; }
		double MetersToEntity { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDateTime { get; set; }
	}

	public interface IPlacedFeature : ILinearFeature
	{
		string CharacterFieldValue { get; set; }
		IRoadwayROWP RightOfWayPosition { get; set; }
	}

	/// <summary>The placed features of one roadway (and of one feature type).</summary>
	public interface IPlacedFeatureCollection : IComponentCollection { int Roadway { get; set; } }
}
