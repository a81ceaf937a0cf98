using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// A roadway: a host asset (type 100) of a roadway type, from its start distance over its length, with its
	/// directions. A roadway ID belongs to one current roadway; older versions keep it but are not current.
	/// </summary>
	public interface IRoadway : IAsset
	{
		IRoadwayType RoadwayDefinition { get; set; }
		double StartDistanceFeet { get; set; }
		double StartDistanceMeters { get; set; }
		double RoadwayLengthInFeet { get; set; }
		double RoadwayLengthInMeters { get; set; }
		IDirection FromDirection { get; set; }
		IDirection ToDirection { get; set; }
		int Version { get; set; }
		bool IsCurrent { get; set; }
		IAsset Asset { get; }
		IRoadwayServiceInspectionCollection ServiceInspections { get; }
		/// <summary>The features placed on the roadway; current: only those in effect after today began (not expired by today).</summary>
		IRoadwayAssetCollection RoadwayAssets(bool current);
		IRWAttributeCollection Attributes(bool current);
		IElementCollection Elements(bool current);
		ILaneCollection Lanes(bool current);
		IMarkingCollection Markings(bool current);
		IAttachedDistanceMarkerCollection AttachedDistanceMarkers(bool current);
		/// <summary>Makes a new current version of the source roadway with the chosen kinds of feature; this roadway becomes it.</summary>
		Result VersionRoadway(IRoadway source, VersionDetails details);
		/// <summary>The roadway tools (RoadwayTools.cs): history keeps the old roadway and features as history.</summary>
		Result SplitRoadway(bool history, Welririx.Core.Security.User user, double at, bool oldIdFirst, bool oldIdSecond, string firstId, string secondId);
		Result MergeRoadway(bool history, Welririx.Core.Security.User user, IRoadway first, IRoadway second, bool oldIdFirst, bool oldIdSecond, string newId);
		Result ReverseRoadway(bool history, Welririx.Core.Security.User user);
		Result AddRoadwayLength(bool history, Welririx.Core.Security.User user, double length, double at);
		Result RemoveRoadwayLength(bool history, Welririx.Core.Security.User user, double length, double at);
		Result AlterRoadwayStart(bool history, Welririx.Core.Security.User user, double start);
	}

	/// <summary>The kinds of feature a new version of a roadway takes over.</summary>
	public class VersionDetails
	{
		public bool CopyAssets, CopyAttributes, CopyElements, CopyLanes, CopyMarkings, CopyDistanceMarkers;
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWROAD")]
	public partial class Roadway : BaseAsset, IRoadway
	{
		public static readonly string ComponentName = typeof(Roadway).FullName;
		private IRoadwayType definition;
		private IDirection fromDirection, toDirection;

		[Column("RWTYPEKEY")] public IRoadwayType RoadwayDefinition { get { return Ref(ref definition); } set { definition = value; } }
		[Column("STARTFT")] public double StartDistanceFeet { get; set; }
		[Column("STARTM")] public double StartDistanceMeters { get; set; }
		[Column("RWLENFT")] public double RoadwayLengthInFeet { get; set; }
		[Column("RWLENM")] public double RoadwayLengthInMeters { get; set; }
		[Column("FROMDIR")] public IDirection FromDirection { get { return Ref(ref fromDirection); } set { fromDirection = value; } }
		[Column("TODIR")] public IDirection ToDirection { get { return Ref(ref toDirection); } set { toDirection = value; } }
		[Column("VERSION")] public int Version { get; set; } = 1;
		[Column("ISCURRENT")] public bool IsCurrent { get; set; } = true;

		/// <summary>The host's asset behind the roadway: the roadway itself.</summary>
		public IAsset Asset { get { return this; } }

		/// <summary>The roadway's service inspections.</summary>
		public IRoadwayServiceInspectionCollection ServiceInspections
		{
			get
			{
				RoadwayServiceInspectionCollection inspections = new RoadwayServiceInspectionCollection { Asset = AssetKey };
				inspections.Load();
				return inspections;
			}
		}

		private T Features<T>(T features, bool current) where T : IComponentCollection
		{
			features.SetProperty("Roadway", AssetKey);
			DBOperativeCollection ops = new DBOperativeCollection();
			if (current)
			{
				DBOperativeCollection notExpired = new DBOperativeCollection();
				notExpired.Add(new IDOperative("AssetManagement.Roadway", "EXPDTTM", ComparisonOperator.IsNull, null));
				notExpired.Add(new IDOperative("AssetManagement.Roadway", "EXPDTTM", ComparisonOperator.GreaterThan, ServerApp.GetDateToday()));
				ops.Add(new IDOpNestCollection(notExpired, Concatinator.Or, Concatinator.And));
			}
			features.Load(ops);
			return features;
		}

		public IRoadwayAssetCollection RoadwayAssets(bool current) { return Features(new RoadwayAssetCollection(), current); }
		public IRWAttributeCollection Attributes(bool current) { return Features(new RWAttributeCollection(), current); }
		public IElementCollection Elements(bool current) { return Features(new ElementCollection(), current); }
		public ILaneCollection Lanes(bool current) { return Features(new LaneCollection(), current); }
		public IMarkingCollection Markings(bool current) { return Features(new MarkingCollection(), current); }
		public IAttachedDistanceMarkerCollection AttachedDistanceMarkers(bool current) { return Features(new AttachedDistanceMarkerCollection(), current); }

		/// <summary>
		/// Adds the next version of the source roadway (same ID and values, current) with copies of its current features of
		/// the chosen kinds, and makes the source historic; this component then holds the new version.
		/// </summary>
		public Result VersionRoadway(IRoadway source, VersionDetails details)
		{
			Roadway old = new Roadway { AssetKey = source.AssetKey };
			Result r = old.Load();
			if (r.IsNoDataFound) return r;
			List<IComponentCollection> copies = new List<IComponentCollection>();
			if (details.CopyAssets) copies.Add(old.RoadwayAssets(true));
			if (details.CopyAttributes) copies.Add(old.Attributes(true));
			if (details.CopyElements) copies.Add(old.Elements(true));
			if (details.CopyLanes) copies.Add(old.Lanes(true));
			if (details.CopyMarkings) copies.Add(old.Markings(true));
			if (details.CopyDistanceMarkers) copies.Add(old.AttachedDistanceMarkers(true));
			return InTransaction("VersionRoadway", () =>
			{
				old.IsCurrent = false;
				Result changed = old.Update();
				CopyFrom(old);
				AssetKey = 0;
				Version = old.Version + 1;
				IsCurrent = true;
				changed += Add();
				foreach (IComponentCollection features in copies)
					foreach (Component feature in features)
					{
						feature.SetProperty("Roadway.AssetKey", AssetKey);
						feature.AsNew();
						changed += feature.Add();
					}
				return changed;
			});
		}

		/// <summary>The current roadway of the ID.</summary>
		public override Result LoadByID()
		{
			IsCurrent = true;
			return LoadBy("ID", "IsCurrent");
		}

		/// <summary>Adds the roadway and its host asset row; an ID that another current roadway has is refused.</summary>
		public override Result Add() { return IDTaken() ?? base.Add(); }

		public override Result Update() { return IDTaken() ?? base.Update(); }

		private Result IDTaken()
		{
			DataTable same = Db.Query("SELECT COUNT(*) FROM " + TableOf(GetType()) + " WHERE UNITID = @p0 AND ISCURRENT = 'Y' AND COMPKEY <> @p1", ID, AssetKey);
			if (!IsCurrent || Converter.CastToInt(same.Rows[0][0]) == 0) return null;
			return Result.Fail(ServerApp.Strings.LoadLocalString("RoadwayIDAlreadyUsed", this, ID));
		}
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

	/// <summary>A direction a roadway runs from or to (N, S, E, W …).</summary>
	public interface IDirection : IComponent
	{
		int DirectionKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWDIR")]
	public class Direction : Component, IDirection
	{
		[Column("DIRKEY", Key = true)] public int DirectionKey { get; set; }
		[Column("CODE")] public string Code { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		public override string ToString() { return Code; }
	}

	public interface IDirectionCollection : IComponentCollection { }

	public class DirectionCollection : ComponentCollection<IDirection>, IDirectionCollection { }
}
