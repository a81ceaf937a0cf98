using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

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
		/// <summary>Whether inspections of the type record observations.</summary>
		InspectionObservation ObservationSetting { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWINSPTYPE")]
	public class ServiceInspectionType : Component, IServiceInspectionType
	{
		[Column("INSPTYPEKEY", Key = true)] public int InspectionTypeKey { get; set; }
		/// <summary>The type's code; no two types share one.</summary>
		[Column("INSPTYPE", ID = true, Unique = true)] public string InspectionType { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		[Column("INSTRUCT")] public string Instructions { get; set; } = "";
		[Column("OBSSETTING")] public InspectionObservation ObservationSetting { get; set; } = InspectionObservation.ObservationOptional;

		/// <summary>
		/// Deletes the type with what belongs to it (its observation definitions and their severities, its indexes and
		/// detail pages), in one transaction; a type that inspections have is kept.
		/// </summary>
		public override Result Delete()
		{
			if (Converter.CastToInt(Db.Query("SELECT COUNT(*) FROM ASSETMANAGEMENT_ROADWAY.RWSERVINSP WHERE INSPTYPEKEY = @p0", InspectionTypeKey).Rows[0][0]) > 0)
				return Result.Fail(ServerApp.Strings.LoadLocalString("InspType_InUse", this, InspectionType));
			return InTransaction("DeleteInspectionType", () =>
			{
				Result r = Result.Success;
				RWServiceInspectionTypeObservationCollection observations = new RWServiceInspectionTypeObservationCollection { InspectionType = InspectionTypeKey };
				observations.Load();
				foreach (IRWServiceInspectionTypeObservation observation in observations) r += observation.Delete();
				ServiceInspectionTypeIndexCollection indexes = new ServiceInspectionTypeIndexCollection { InspectionType = InspectionTypeKey };
				indexes.Load();
				r += indexes.Delete();
				ServiceInspTypeDetailLinkCollection links = new ServiceInspTypeDetailLinkCollection { InspectionType = InspectionTypeKey };
				links.Load();
				r += links.Delete();
				return r + base.Delete();
			});
		}
	}

	public interface IServiceInspectionTypeCollection : IComponentCollection { }
	public class ServiceInspectionTypeCollection : ComponentCollection<IServiceInspectionType>, IServiceInspectionTypeCollection
	{
		/// <summary>Every type, key → its code (or, byDescription, its description).</summary>
		public Result GetServiceInspTypes(bool byDescription, Hashtable types)
		{
			Result r = Load();
			foreach (IServiceInspectionType type in this) types[type.InspectionTypeKey] = byDescription ? type.Description : type.InspectionType;
			return r;
		}
	}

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
		/// <summary>The type the observation is of; no two observations of a type share a code.</summary>
		[Column("INSPTYPEKEY", Unique = true)] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		[Column("OBSCODE", Unique = true)] public string ObservationCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";

		/// <summary>Deletes the observation definition with its severities, in one transaction.</summary>
		public override Result Delete()
		{
			return InTransaction("DeleteObservationDefinition", () =>
			{
				RWServiceInspectionTypeObSeverityCollection severities = new RWServiceInspectionTypeObSeverityCollection { ObservationDefinitionKey = ObservationDefinitionKey };
				severities.Load();
				return severities.Delete() + base.Delete();
			});
		}
	}

	public interface IRWServiceInspectionTypeObservationCollection : IComponentCollection { int InspectionType { get; set; } }
	public class RWServiceInspectionTypeObservationCollection : ComponentCollection<IRWServiceInspectionTypeObservation>, IRWServiceInspectionTypeObservationCollection
	{
		[Column("INSPTYPEKEY")] public int InspectionType { get; set; }

		/// <summary>The observation definitions of a type, key → code.</summary>
		public Result GetObservationsByInspKey(int inspectionTypeKey, Hashtable observations)
		{
			InspectionType = inspectionTypeKey;
			Result r = Load();
			foreach (IRWServiceInspectionTypeObservation observation in this) observations[observation.ObservationDefinitionKey] = observation.ObservationCode;
			return r;
		}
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
		/// <summary>No two severities of an observation share a code.</summary>
		[Column("OBSDEFKEY", Unique = true)] public IRWServiceInspectionTypeObservation ObservationDefinitionKey { get { return Ref(ref observation); } set { observation = value; } }
		[Column("SEVCODE", Unique = true)] public string SeverityCode { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	public interface IRWServiceInspectionTypeObSeverityCollection : IComponentCollection { int ObservationDefinitionKey { get; set; } }
	public class RWServiceInspectionTypeObSeverityCollection : ComponentCollection<IRWServiceInspectionTypeObSeverity>, IRWServiceInspectionTypeObSeverityCollection
	{
		[Column("OBSDEFKEY")] public int ObservationDefinitionKey { get; set; }
	}

	/// <summary>A condition index of the host (ASSETMANAGEMENT.INSPINDEX) that inspections of the type rate.</summary>
	public interface IServiceInspectionTypeIndex : IComponent
	{
		int TypeIndexKey { get; set; }
		IServiceInspectionType InspectionType { get; set; }
		IAssetInspectionIndex Index { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWINSPTYPEINDEX")]
	public class ServiceInspectionTypeIndex : Component, IServiceInspectionTypeIndex
	{
		private IServiceInspectionType type;
		private IAssetInspectionIndex index;

		[Column("TYPEINDEXKEY", Key = true)] public int TypeIndexKey { get; set; }
		/// <summary>A type rates an index once.</summary>
		[Column("INSPTYPEKEY", Unique = true)] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		[Column("INDEXKEY", Unique = true)] public IAssetInspectionIndex Index { get { return Ref(ref index); } set { index = value; } }
	}

	public interface IServiceInspectionTypeIndexCollection : IComponentCollection { int InspectionType { get; set; } }
	public class ServiceInspectionTypeIndexCollection : ComponentCollection<IServiceInspectionTypeIndex>, IServiceInspectionTypeIndexCollection
	{
		[Column("INSPTYPEKEY")] public int InspectionType { get; set; }

		/// <summary>The indexes a type rates, index key → the index's name.</summary>
		public Result GetIndexByInspKey(int inspectionTypeKey, Hashtable indexes)
		{
			InspectionType = inspectionTypeKey;
			Result r = Load();
			foreach (IServiceInspectionTypeIndex link in this) indexes[link.Index.InspectionIndexKey] = link.Index.InspectionIndex;
			return r;
		}
	}

	/// <summary>A detail page (a page of further fields) of a business object: of the inspections or of their observations.</summary>
	public interface IServiceInspDetail : IComponent
	{
		int DetailKey { get; set; }
		/// <summary>The moniker of the business object whose records the page shows.</summary>
		string BusinessObject { get; set; }
		string DetailPage { get; set; }
		string Description { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWINSPDETAIL")]
	public class ServiceInspDetail : Component, IServiceInspDetail
	{
		[Column("DETAILKEY", Key = true)] public int DetailKey { get; set; }
		/// <summary>A business object has a page once.</summary>
		[Column("BUSOBJ", Unique = true)] public string BusinessObject { get; set; } = "";
		[Column("DETAILPAGE", Unique = true)] public string DetailPage { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}

	public interface IServiceInspDetailCollection : IComponentCollection { string BusinessObject { get; set; } }
	public class ServiceInspDetailCollection : ComponentCollection<IServiceInspDetail>, IServiceInspDetailCollection
	{
		[Column("BUSOBJ")] public string BusinessObject { get; set; } = "";
	}

	/// <summary>A detail page that inspections of the type show.</summary>
	public interface IServiceInspTypeDetailLink : IComponent
	{
		int DetailLinkKey { get; set; }
		IServiceInspectionType InspectionType { get; set; }
		IServiceInspDetail Detail { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWINSPTYPEDETAIL")]
	public class ServiceInspTypeDetailLink : Component, IServiceInspTypeDetailLink
	{
		private IServiceInspectionType type;
		private IServiceInspDetail detail;

		[Column("DETAILLINKKEY", Key = true)] public int DetailLinkKey { get; set; }
		/// <summary>A type shows a page once.</summary>
		[Column("INSPTYPEKEY", Unique = true)] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		[Column("DETAILKEY", Unique = true)] public IServiceInspDetail Detail { get { return Ref(ref detail); } set { detail = value; } }
	}

	public interface IServiceInspTypeDetailLinkCollection : IComponentCollection { int InspectionType { get; set; } }
	public class ServiceInspTypeDetailLinkCollection : ComponentCollection<IServiceInspTypeDetailLink>, IServiceInspTypeDetailLinkCollection
	{
		[Column("INSPTYPEKEY")] public int InspectionType { get; set; }
	}
}
