using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A kind of roadway service inspection, by its code.</summary>
	public interface IServiceInspectionType : IComponent
	{
		int InspectionTypeKey { get; set; }
		string InspectionType { get; set; }
		string Description { get; set; }
		/// <summary>What an inspector of the type is to do (the type's instructions).</summary>
		string Instructions { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWINSPTYPE")]
	public class ServiceInspectionType : Component, IServiceInspectionType
	{
		[Column("INSPTYPEKEY", Key = true)] public int InspectionTypeKey { get; set; }
		[Column("INSPTYPE", ID = true)] public string InspectionType { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("INSTRUCT")] public string Instructions { get; set; } = "";
	}

	public interface IServiceInspectionTypeCollection : IComponentCollection { }
	public class ServiceInspectionTypeCollection : ComponentCollection<IServiceInspectionType>, IServiceInspectionTypeCollection { }

	/// <summary>An observation an inspection of the type can record (a code), e.g. CRACK.</summary>
	public interface IRWServiceInspectionTypeObservation : IComponent
	{
		int ObservationDefinitionKey { get; set; }
		IServiceInspectionType InspectionType { get; set; }
		string ObservationCode { get; set; }
		string Description { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWINSPOBSDEF")]
	public class RWServiceInspectionTypeObservation : Component, IRWServiceInspectionTypeObservation
	{
		private IServiceInspectionType type;

		[Column("OBSDEFKEY", Key = true)] public int ObservationDefinitionKey { get; set; }
		[Column("INSPTYPEKEY")] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		[Column("OBSCODE")] public string ObservationCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	public interface IRWServiceInspectionTypeObservationCollection : IComponentCollection { int InspectionType { get; set; } }
	public class RWServiceInspectionTypeObservationCollection : ComponentCollection<IRWServiceInspectionTypeObservation>, IRWServiceInspectionTypeObservationCollection
	{
		[Column("INSPTYPEKEY")] public int InspectionType { get; set; }
	}

	/// <summary>A degree an observation can be recorded at (LOW, HIGH …).</summary>
	public interface IRWServiceInspectionTypeObSeverity : IComponent
	{
		int SeverityKey { get; set; }
		/// <summary>The observation definition the severity belongs to.</summary>
		IRWServiceInspectionTypeObservation ObservationDefinitionKey { get; set; }
		string SeverityCode { get; set; }
		string Description { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWINSPOBSSEV")]
	public class RWServiceInspectionTypeObSeverity : Component, IRWServiceInspectionTypeObSeverity
	{
		private IRWServiceInspectionTypeObservation observation;

		[Column("SEVKEY", Key = true)] public int SeverityKey { get; set; }
		[Column("OBSDEFKEY")] public IRWServiceInspectionTypeObservation ObservationDefinitionKey { get { return Ref(ref observation); } set { observation = value; } }
		[Column("SEVCODE")] public string SeverityCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	public interface IRWServiceInspectionTypeObSeverityCollection : IComponentCollection { int ObservationDefinitionKey { get; set; } }
	public class RWServiceInspectionTypeObSeverityCollection : ComponentCollection<IRWServiceInspectionTypeObSeverity>, IRWServiceInspectionTypeObSeverityCollection
	{
		[Column("OBSDEFKEY")] public int ObservationDefinitionKey { get; set; }
	}
}
