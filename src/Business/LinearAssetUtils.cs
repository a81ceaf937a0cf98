using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Configuration;

namespace Welririx.UI.Web
{
	using Welririx.AssetManagement.Roadway;

	/// <summary>
	/// Distances along a roadway measured from a distance marker placed on it: a value counts from the marker's place in
	/// the unit of the marker's type (mile posts in miles). Roadway key 0 or 1 means the roadway the marker is placed on.
	/// </summary>
	public static class LinearAssetUtils
	{
		/// <summary>The feet from the roadway's origin of a value measured from the marker.</summary>
		public static Result GetFeetFromDistanceMarker(int roadwayKey, int distanceMarkerKey, double value, IAccessUser user, out double feet)
		{
			feet = 0;
			IAttachedDistanceMarker placed = Placed(roadwayKey, distanceMarkerKey, null).FirstOrDefault();
			if (placed == null) return Result.NoDataFound;
			feet = placed.FeetFromEntity + value * FootMultiplier(placed.DistanceMarkerType);
			return Result.Success;
		}

		/// <summary>
		/// A place in feet as a value from the nearest marker of the given marker's type at or before it on the roadway
		/// (else the first one after it); markerKey tells which marker that is.
		/// </summary>
		public static Result GetDistanceMarkerPointFromFeet(int roadwayKey, int distanceMarkerKey, double feet, IAccessUser user, out int markerKey, out double value)
		{
			markerKey = distanceMarkerKey;
			value = 0;
			IDistanceMarker given = (IDistanceMarker)ServerApp.NewComponent(RoadwayAppletStrings.BO_DISTANCE_MARKER);
			given.DistanceMarkerKey = distanceMarkerKey;
			if (given.Load().IsNoDataFound) return Result.NoDataFound;
			List<IAttachedDistanceMarker> placed = Placed(roadwayKey, 0, given.DistMarkTypeKey).OrderBy(p => p.FeetFromEntity).ToList();
			IAttachedDistanceMarker nearest = placed.LastOrDefault(p => p.FeetFromEntity <= feet) ?? placed.FirstOrDefault();
			if (nearest == null) return Result.NoDataFound;
			markerKey = nearest.DistanceMarker.DistanceMarkerKey;
			value = (feet - nearest.FeetFromEntity) / FootMultiplier(nearest.DistanceMarkerType);
			return Result.Success;
		}

		private static IEnumerable<IAttachedDistanceMarker> Placed(int roadwayKey, int distanceMarkerKey, IDistanceMarkerType type)
		{
			AttachedDistanceMarkerCollection placed = new AttachedDistanceMarkerCollection { DistanceMarker = distanceMarkerKey };
			if (roadwayKey > 1) placed.Roadway = roadwayKey;
			if (type != null) placed.DistanceMarkerType = type.DistMarkTypeKey;
			placed.Load();
			return placed;
		}

		private static double FootMultiplier(IDistanceMarkerType type)
		{
			LinearUnit unit = ServerApp.UnitsOfMeasureConfig.GetLinearUnit(type.UnitOfMeasure);
			return unit == null || unit.FootMultiplier == 0 ? 1 : unit.FootMultiplier;
		}
	}
}
