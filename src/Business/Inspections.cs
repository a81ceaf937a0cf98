using System;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// A service inspection of a roadway; it is open until it has a completed date. It is also one of the host's asset
	/// inspections (same number), which the roadway viewer's inspection rows and the inspection lookup read.
	/// </summary>
	public interface IRoadwayServiceInspection : IComponent
	{
		int InspectionNumber { get; set; }
		IRoadway Asset { get; set; }
		IServiceInspectionType InspectionType { get; set; }
		DateTime ScheduledDateTime { get; set; }
		DateTime StartDateTime { get; set; }
		DateTime CompletedDateTime { get; set; }
		string CompletedBy { get; set; }
		/// <summary>The stretch of the roadway inspected, in feet.</summary>
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		IRoadwayROWP RightofWayPosition { get; set; }
		string Comments { get; set; }
		/// <summary>What the inspection observed; new ones are stored when the inspection is.</summary>
		IRWServiceInspectionObservationCollection Observations { get; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWSERVINSP")]
	public class RoadwayServiceInspection : Component, IRoadwayServiceInspection
	{
		private IRoadway asset;
		private IRoadwayROWP rowp;
		private RWServiceInspectionObservationCollection observations;

		[Column("INSPKEY", Key = true)] public int InspectionNumber { get; set; }
		[Column("COMPKEY")] public IRoadway Asset { get { return Ref(ref asset); } set { asset = value; } }
		[Column("INSPTYPEKEY")] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		private IServiceInspectionType type;
		[Column("SCHEDDTTM")] public DateTime ScheduledDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("STARTDTTM")] public DateTime StartDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("COMPLETEDDTTM")] public DateTime CompletedDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("COMPLETEDBY")] public string CompletedBy { get; set; } = "";
		[Column("FROMFT")] public double LinearFromFeet { get; set; }
		[Column("TOFT")] public double LinearToFeet { get; set; }
		[Column("ROWPKEY")] public IRoadwayROWP RightofWayPosition { get { return Ref(ref rowp); } set { rowp = value; } }
		[Column("COMMENTS")] public string Comments { get; set; } = "";

		public IRWServiceInspectionObservationCollection Observations
		{
			get
			{
				if (observations == null)
				{
					observations = new RWServiceInspectionObservationCollection { Inspection = InspectionNumber };
					if (InspectionNumber > 1) observations.Load();
				}
				observations.Inspection = InspectionNumber;
				return observations;
			}
		}

		/// <summary>The host's record of the inspection: a service inspection (source S) of the roadway's asset type, by the type's code.</summary>
		private AssetInspection HostInspection()
		{
			return new AssetInspection
			{
				InspectionNumber = InspectionNumber, CommonKey = InspectionNumber, Asset = Asset, AssetType = Asset.AssetType,
				InspectionType = InspectionType.InspectionType, ScheduledDateTime = ScheduledDateTime, CompletedDateTime = CompletedDateTime,
				LinearFromFeet = LinearFromFeet, LinearToFeet = LinearToFeet
			};
		}

		/// <summary>
		/// Adds the inspection, by default of the whole roadway, under a number that neither the host's inspections nor the
		/// roadways' have, with the host's record and the observations.
		/// </summary>
		public override Result Add()
		{
			return InTransaction("RoadwayServiceInspection", () =>
			{
				if (LinearToFeet <= LinearFromFeet)
				{
					LinearFromFeet = Asset.StartDistanceFeet;
					LinearToFeet = Asset.StartDistanceFeet + Asset.RoadwayLengthInFeet;
				}
				if (InspectionNumber <= 1)
					InspectionNumber = Converter.CastToInt(Db.Query("SELECT GREATEST((SELECT COALESCE(MAX(INSPKEY), 1) FROM " + TableOf(typeof(AssetInspection)) +
						"), (SELECT COALESCE(MAX(INSPKEY), 1) FROM " + TableOf(GetType()) + ")) + 1").Rows[0][0]);
				return HostInspection().Add() + base.Add() + SaveObservations();
			});
		}

		public override Result Update() { return InTransaction("RoadwayServiceInspection", () => base.Update() + HostInspection().Update() + SaveObservations()); }

		public override Result Delete()
		{
			return InTransaction("RoadwayServiceInspection", () => Observations.Delete() + new AssetInspection { InspectionNumber = InspectionNumber }.Delete() + base.Delete());
		}

		/// <summary>Stores the observations taken with the inspection (those that were read are stored again).</summary>
		private Result SaveObservations()
		{
			Result r = Result.Success;
			if (observations == null) return r;
			foreach (IRWServiceInspectionObservation observation in observations)
			{
				observation.InspectionKey = this;
				r += observation.ObservationKey > 1 ? observation.Update() : observation.Add();
			}
			return r;
		}
	}

	public interface IRoadwayServiceInspectionCollection : IComponentCollection, System.Collections.Generic.IEnumerable<IRoadwayServiceInspection>
	{
		int Asset { get; set; }
	}

	public class RoadwayServiceInspectionCollection : ComponentCollection<IRoadwayServiceInspection>, IRoadwayServiceInspectionCollection
	{
		/// <summary>The inspections of one roadway.</summary>
		[Column("COMPKEY")] public int Asset { get; set; }
	}

	/// <summary>A condition index's value on a stretch of a roadway as one inspection rated it.</summary>
	public interface IConditionIndexHistory : IComponent
	{
		int IndexHistoryKey { get; set; }
		IRoadwayServiceInspection Inspection { get; set; }
		IAssetInspectionIndex Index { get; set; }
		double DistanceFromFeet { get; set; }
		double DistanceToFeet { get; set; }
		double IndexValue { get; set; }
		DateTime InspectionDate { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWCONDHIST")]
	public class ConditionIndexHistory : Component, IConditionIndexHistory
	{
		private IRoadwayServiceInspection inspection;
		private IAssetInspectionIndex index;

		[Column("HISTKEY", Key = true)] public int IndexHistoryKey { get; set; }
		[Column("INSPKEY")] public IRoadwayServiceInspection Inspection { get { return Ref(ref inspection); } set { inspection = value; } }
		[Column("INDEXKEY")] public IAssetInspectionIndex Index { get { return Ref(ref index); } set { index = value; } }
		[Column("FROMFT")] public double DistanceFromFeet { get; set; }
		[Column("TOFT")] public double DistanceToFeet { get; set; }
		[Column("INDEXVALUE")] public double IndexValue { get; set; }
		[Column("INSPDTTM")] public DateTime InspectionDate { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IConditionIndexHistoryCollection : IComponentCollection { int Inspection { get; set; } }

	public class ConditionIndexHistoryCollection : ComponentCollection<IConditionIndexHistory>, IConditionIndexHistoryCollection
	{
		[Column("INSPKEY")] public int Inspection { get; set; }
	}

	/// <summary>What a roadway service inspection observed (a definition of its type, at a severity), on an element, lane or marking.</summary>
	public interface IRWServiceInspectionObservation : IComponent
	{
		int ObservationKey { get; set; }
		IRoadwayServiceInspection InspectionKey { get; set; }
		IRWServiceInspectionTypeObservation ObservationDefinition { get; set; }
		IRWServiceInspectionTypeObSeverity Severity { get; set; }
		/// <summary>The kind of feature observed: "Element", "Lane" or "Marking".</summary>
		string RoadwayAttributeType { get; set; }
		/// <summary>The key of the feature observed.</summary>
		int RoadwayAttribute { get; set; }
		string Comments { get; set; }
		/// <summary>The code of the observed feature's type, and its value.</summary>
		string RoadwayAttributeCode { get; }
		string RoadwayAttributeValue { get; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWSERVINSPOBS")]
	public class RWServiceInspectionObservation : Component, IRWServiceInspectionObservation
	{
		private IRoadwayServiceInspection inspection;
		private IRWServiceInspectionTypeObservation definition;
		private IRWServiceInspectionTypeObSeverity severity;

		[Column("OBSKEY", Key = true)] public int ObservationKey { get; set; }
		[Column("INSPKEY")] public IRoadwayServiceInspection InspectionKey { get { return Ref(ref inspection); } set { inspection = value; } }
		[Column("OBSDEFKEY")] public IRWServiceInspectionTypeObservation ObservationDefinition { get { return Ref(ref definition); } set { definition = value; } }
		[Column("SEVKEY")] public IRWServiceInspectionTypeObSeverity Severity { get { return Ref(ref severity); } set { severity = value; } }
		[Column("FEATTYPE")] public string RoadwayAttributeType { get; set; } = "";
		[Column("FEATKEY")] public int RoadwayAttribute { get; set; }
		[Column("COMMENTS")] public string Comments { get; set; } = "";

		/// <summary>The observed feature, stored; null where there is none.</summary>
		private IPlacedFeature Feature()
		{
			IPlacedFeature feature = RoadwayAttributeType == "Element" ? new Element { ElementKey = RoadwayAttribute }
				: RoadwayAttributeType == "Lane" ? new Lane { RoadwayLaneKey = RoadwayAttribute }
				: RoadwayAttributeType == "Marking" ? (IPlacedFeature)new Marking { RoadwayMarkingKey = RoadwayAttribute } : null;
			return feature == null || RoadwayAttribute <= 1 || feature.LoadByKey().IsNoDataFound ? null : feature;
		}

		public string RoadwayAttributeCode
		{
			get { IPlacedFeature f = Feature(); return f == null ? "" : Converter.CastToString(f.GetProperty(RoadwayAttributeType + "Definition.Code")); }
		}

		public string RoadwayAttributeValue { get { IPlacedFeature f = Feature(); return f == null ? "" : f.CharacterFieldValue; } }
	}

	public interface IRWServiceInspectionObservationCollection : IComponentCollection, System.Collections.Generic.IEnumerable<IRWServiceInspectionObservation>
	{
		int Inspection { get; set; }
	}

	public class RWServiceInspectionObservationCollection : ComponentCollection<IRWServiceInspectionObservation>, IRWServiceInspectionObservationCollection
	{
		/// <summary>The observations of one inspection.</summary>
		[Column("INSPKEY")] public int Inspection { get; set; }
	}

	public static class RoadwayDisplayUnits
	{
		/// <summary>The unit a roadway's distances are shown in: the module's default display unit (AssetManagement.config), else feet.</summary>
		public static string GetRoadwayDisplayUnits(this IRoadway roadway)
		{
			XmlDocument config = null;
			if (XmlUtils.LoadXMLDomFromFile(ServerApp.Path + "/AssetManagement.config", ref config).HasFailed) return "Feet";
			XmlAttribute unit = config.SelectSingleNode("//ROADWAY/DEFAULTDISPLAYUNIT/@name") as XmlAttribute;
			return unit == null || unit.Value == "" ? "Feet" : unit.Value;
		}
	}
}
