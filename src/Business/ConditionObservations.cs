using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// An observation a condition inspection of the type rates (a code, e.g. ALLIGATOR cracking). The inspection types are
	/// the roadway inspection types (RWINSPTYPE); the observation searches find a type's observations by its code.
	/// </summary>
	[Table("ASSETMANAGEMENT_ROADWAY.RWCONDOBSDEF")]
	public class ConditionInspectionTypeObservation : Component
	{
		private IServiceInspectionType type;

		[Column("OBSDEFKEY", Key = true)] public int ObservationDefinitionKey { get; set; }
		/// <summary>The type the observation is of; no two observations of a type share a code.</summary>
		[Column("INSPTYPEKEY", Unique = true)] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		[Column("OBSCODE", Unique = true)] public string ObservationCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	/// <summary>A degree a condition observation is rated at (L, M, H …).</summary>
	[Table("ASSETMANAGEMENT_ROADWAY.RWCONDOBSDEG")]
	public class ConditionInspectionTypeObservationDegree : Component
	{
		private ConditionInspectionTypeObservation observation;

		[Column("DEGREEKEY", Key = true)] public int DegreeKey { get; set; }
		/// <summary>The observation the degree belongs to; no two degrees of an observation share a code.</summary>
		[Column("OBSDEFKEY", Unique = true)] public ConditionInspectionTypeObservation ObservationDefinitionKey { get { return Ref(ref observation); } set { observation = value; } }
		[Column("DEGREECODE", Unique = true)] public string DegreeCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	/// <summary>An observation a feature inspection of the type records on a feature (a code, e.g. DAMAGED).</summary>
	[Table("ASSETMANAGEMENT_ROADWAY.RWFEATOBSDEF")]
	public class FeatureInspectionTypeObservation : Component
	{
		private IServiceInspectionType type;

		[Column("OBSDEFKEY", Key = true)] public int ObservationDefinitionKey { get; set; }
		/// <summary>The type the observation is of; no two observations of a type share a code.</summary>
		[Column("INSPTYPEKEY", Unique = true)] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		[Column("OBSCODE", Unique = true)] public string ObservationCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	/// <summary>A degree a feature observation is recorded at.</summary>
	[Table("ASSETMANAGEMENT_ROADWAY.RWFEATOBSDEG")]
	public class FeatureInspectionTypeObservationDegree : Component
	{
		private FeatureInspectionTypeObservation observation;

		[Column("DEGREEKEY", Key = true)] public int DegreeKey { get; set; }
		/// <summary>The observation the degree belongs to; no two degrees of an observation share a code.</summary>
		[Column("OBSDEFKEY", Unique = true)] public FeatureInspectionTypeObservation ObservationDefinitionKey { get { return Ref(ref observation); } set { observation = value; } }
		[Column("DEGREECODE", Unique = true)] public string DegreeCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	/// <summary>A sample unit that condition inspections rate (its number and description): the host's condition inspection offers them to pick from.</summary>
	[Table("ASSETMANAGEMENT_ROADWAY.RWSAMPLEUNIT")]
	public class InspectionSampleUnit : Component
	{
		[Column("SAMPLEKEY", Key = true)] public int SampleUnitKey { get; set; }
		[Column("SAMPLENUM", ID = true)] public string SampleUnitNumber { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}
}
