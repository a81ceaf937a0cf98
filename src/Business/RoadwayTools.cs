using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// The roadway tools. Each changes roadways and their current features of every kind in one transaction and leaves a
	/// tool history entry. With history, a changed feature is expired (as of today) and a changed copy takes its place
	/// from today, and a roadway that is split or merged away is expired; without, they are changed in place.
	/// Distances are in feet along the roadway, its start distance included.
	/// </summary>
	public partial class Roadway
	{
		private const double MetresPerFoot = 0.3048;

		/// <summary>A stretch a feature takes after a tool, on a roadway.</summary>
		private struct Piece
		{
			public IRoadway Roadway;
			public double From, To;
			public Piece(IRoadway roadway, double from, double to) { Roadway = roadway; From = from; To = to; }
		}

		/// <summary>The roadway's current features of every kind.</summary>
		private List<ILinearFeature> CurrentFeatures()
		{
			IComponentCollection[] kinds = { RoadwayAssets(true), Attributes(true), Elements(true), Lanes(true), Markings(true), AttachedDistanceMarkers(true) };
			return kinds.SelectMany(k => k.Cast<ILinearFeature>()).ToList();
		}

		/// <summary>
		/// Puts each feature on the pieces the map gives (none: the feature goes); change alters the moved feature further.
		/// A feature the map leaves where it is stays as it is.
		/// </summary>
		private static Result Move(IEnumerable<ILinearFeature> features, bool history, Func<ILinearFeature, Piece[]> map, Action<ILinearFeature> change = null)
		{
			Result r = Result.Success;
			DateTime today = ServerApp.GetDateToday();
			foreach (ILinearFeature feature in features)
			{
				Piece[] pieces = map(feature);
				if (change == null && pieces.Length == 1 && pieces[0].Roadway.AssetKey == feature.Roadway.AssetKey &&
					pieces[0].From == feature.FeetFromEntity && pieces[0].To == feature.FeetToEntity) continue;
				// In place the feature itself takes the first piece; history keeps it as it was and adds copies.
				List<ILinearFeature> placed = pieces.Select((p, i) => i == 0 && !history ? feature : Copy(feature)).ToList();
				if (history)
				{
					feature.ExpireDateTime = today;
					r += feature.Update();
				}
				else if (pieces.Length == 0) r += feature.Delete();
				for (int i = 0; i < pieces.Length; i++)
				{
					ILinearFeature moved = placed[i];
					if (history) { moved.EffectiveDate = today; moved.ExpireDateTime = NullDefault.DateTimeDefault; }
					moved.Roadway = pieces[i].Roadway;
					moved.FeetFromEntity = pieces[i].From;
					moved.FeetToEntity = pieces[i].To;
					moved.MetersFromEntity = pieces[i].From * MetresPerFoot;
					moved.MetersToEntity = pieces[i].To * MetresPerFoot;
					if (change != null) change(moved);
					r += moved == feature ? moved.Update() : moved.Add();
				}
			}
			return r;
		}

		private static ILinearFeature Copy(ILinearFeature feature)
		{
			Component copy = (Component)Activator.CreateInstance(feature.GetType());
			copy.CopyFrom(feature);
			copy.AsNew();
			return (ILinearFeature)copy;
		}

		/// <summary>The roadway's new start and length (feet and metres).</summary>
		private void Measure(double start, double length)
		{
			StartDistanceFeet = start;
			StartDistanceMeters = start * MetresPerFoot;
			RoadwayLengthInFeet = length;
			RoadwayLengthInMeters = length * MetresPerFoot;
		}

		/// <summary>Makes a roadway historic: no longer current (its ID is free again) and expired by the user today.</summary>
		private static Result Retire(Roadway roadway, User user)
		{
			roadway.IsCurrent = false;
			roadway.ExpireDateTime = ServerApp.GetDateToday();
			roadway.ExpiredBy.EmployeeID = user.Employee.EmployeeID;
			return roadway.Update();
		}

		/// <summary>A new current roadway with the values of this one (none of its features) and the ID.</summary>
		private Roadway NewRoadway(string id)
		{
			Roadway added = new Roadway();
			added.CopyFrom(this);
			added.AsNew();
			added.ID = id;
			added.Version = 1;
			added.IsCurrent = true;
			added.ExpireDateTime = NullDefault.DateTimeDefault;
			added.ExpiredByEmployeeID = "";
			return added;
		}

		/// <summary>The tool history entry of an operation on the roadway at a stretch, with the message of the string key.</summary>
		private static Result Log(IRoadway roadway, string key, double from, double to, params object[] values)
		{
			RoadwayToolHistory entry = new RoadwayToolHistory { Roadway = roadway, OperationDate = ServerApp.GetDateNow(), DistanceFrom = from, DistanceTo = to };
			entry.Message = ServerApp.Strings.LoadLocalString(key, roadway, values.Select(v => Converter.CastToString(v)).ToArray());
			return entry.Add();
		}

		/// <summary>
		/// Splits the roadway at a distance into a first and a second roadway, each with the old ID or a new one; each
		/// feature goes to the roadway it lies on, one across the point is cut in two. The second starts at the point.
		/// </summary>
		public Result SplitRoadway(bool history, User user, double at, bool oldIdFirst, bool oldIdSecond, string firstId, string secondId)
		{
			return InTransaction("RoadwayTool", () =>
			{
				List<ILinearFeature> features = CurrentFeatures();
				double end = StartDistanceFeet + RoadwayLengthInFeet;
				Roadway first = history ? NewRoadway(firstId) : this, second = NewRoadway(secondId);
				Result r = history ? Retire(this, user) : Result.Success;
				first.ID = firstId;
				first.Measure(StartDistanceFeet, at - StartDistanceFeet);
				r += history ? first.Add() : first.Update();
				second.Measure(at, end - at);
				r += second.Add();
				r += Move(features, history, f => f.FeetToEntity <= at ? new[] { new Piece(first, f.FeetFromEntity, f.FeetToEntity) }
					: f.FeetFromEntity >= at ? new[] { new Piece(second, f.FeetFromEntity, f.FeetToEntity) }
					: new[] { new Piece(first, f.FeetFromEntity, at), new Piece(second, at, f.FeetToEntity) });
				r += Log(first, "ToolHistory_Split", at, at, secondId);
				r += Log(second, "ToolHistory_Split", at, at, firstId);
				return r;
			});
		}

		/// <summary>
		/// Merges two roadways into one: the second follows the first, its features moved on by the first's end less the
		/// second's start. The merged roadway takes the ID of either or a new one; without history it is the first.
		/// </summary>
		public Result MergeRoadway(bool history, User user, IRoadway firstRoadway, IRoadway secondRoadway, bool oldIdFirst, bool oldIdSecond, string newId)
		{
			Roadway first = (Roadway)firstRoadway, second = (Roadway)secondRoadway;
			string id = oldIdFirst ? first.ID : oldIdSecond ? second.ID : newId;
			return InTransaction("RoadwayTool", () =>
			{
				List<ILinearFeature> firstFeatures = first.CurrentFeatures(), secondFeatures = second.CurrentFeatures();
				double join = first.StartDistanceFeet + first.RoadwayLengthInFeet, offset = join - second.StartDistanceFeet;
				Roadway merged = history ? first.NewRoadway(id) : first;
				Result r = Retire(second, user);
				if (history) r += Retire(first, user);
				merged.ID = id;
				merged.ToDirection = second.ToDirection;
				merged.Measure(first.StartDistanceFeet, first.RoadwayLengthInFeet + second.RoadwayLengthInFeet);
				r += history ? merged.Add() : merged.Update();
				r += Move(firstFeatures, history, f => new[] { new Piece(merged, f.FeetFromEntity, f.FeetToEntity) });
				r += Move(secondFeatures, history, f => new[] { new Piece(merged, f.FeetFromEntity + offset, f.FeetToEntity + offset) });
				r += Log(merged, "ToolHistory_Merge", join, join, first.ID, second.ID);
				return r;
			});
		}

		/// <summary>
		/// Reverses the roadway: its directions swap and every feature is mirrored over its length, so that a one-sided
		/// feature changes sides, a lane's start and end widths swap, a distance marker's numbering turns round and a
		/// right-of-way position becomes its reverse position.
		/// </summary>
		public Result ReverseRoadway(bool history, User user)
		{
			return InTransaction("RoadwayTool", () =>
			{
				double mirror = 2 * StartDistanceFeet + RoadwayLengthInFeet;
				IDirection from = FromDirection;
				FromDirection = ToDirection;
				ToDirection = from;
				Result r = Update();
				r += Move(CurrentFeatures(), history, f => new[] { new Piece(this, mirror - f.FeetToEntity, mirror - f.FeetFromEntity) }, Reverse);
				r += Log(this, "ToolHistory_Reverse", StartDistanceFeet, mirror - StartDistanceFeet);
				return r;
			});
		}

		private static void Reverse(ILinearFeature feature)
		{
			IRoadwayAsset asset = feature as IRoadwayAsset;
			if (asset != null) asset.Side = asset.Side == "L" ? "R" : asset.Side == "R" ? "L" : asset.Side;
			ILane lane = feature as ILane;
			if (lane != null)
			{
				double start = lane.StartWidthFeet, startMetres = lane.StartWidthMeters;
				lane.StartWidthFeet = lane.EndWidthFeet;
				lane.StartWidthMeters = lane.EndWidthMeters;
				lane.EndWidthFeet = start;
				lane.EndWidthMeters = startMetres;
			}
			IAttachedDistanceMarker marker = feature as IAttachedDistanceMarker;
			if (marker != null)
			{
				double number = marker.DistanceMarkerFrom;
				marker.DistanceMarkerFrom = marker.DistanceMarkerTo;
				marker.DistanceMarkerTo = number;
			}
			IRoadwayROWP rowp = feature.GetProperty("RightOfWayPosition") as IRoadwayROWP;
			if (rowp == null || rowp.ROWPKey <= 1 || rowp.ReverseROWP.Length == 0) return;
			RoadwayROWPCollection positions = new RoadwayROWPCollection { RoadwayType = rowp.RoadwayType.RoadwayTypeKey };
			positions.Load();
			IRoadwayROWP reverse = positions.FirstOrDefault(p => p.ROWP == rowp.ReverseROWP);
			if (reverse != null) feature.SetProperty("RightOfWayPosition", reverse);
		}

		/// <summary>Inserts a length at a distance: features past it move on by the length, one across it grows by it.</summary>
		public Result AddRoadwayLength(bool history, User user, double length, double at)
		{
			return InTransaction("RoadwayTool", () =>
			{
				Measure(StartDistanceFeet, RoadwayLengthInFeet + length);
				Result r = Update();
				r += Move(CurrentFeatures(), history, f => new[] { new Piece(this,
					f.FeetFromEntity >= at ? f.FeetFromEntity + length : f.FeetFromEntity,
					f.FeetFromEntity >= at || f.FeetToEntity > at ? f.FeetToEntity + length : f.FeetToEntity) });
				r += Log(this, "ToolHistory_AddLength", at, at + length);
				return r;
			});
		}

		/// <summary>
		/// Takes the stretch of the length from a distance out: features inside it go, features across its ends are cut at
		/// them, features past it move back by the length.
		/// </summary>
		public Result RemoveRoadwayLength(bool history, User user, double length, double at)
		{
			double end = at + length;
			Func<double, double> close = x => x <= at ? x : x >= end ? x - length : at;
			return InTransaction("RoadwayTool", () =>
			{
				Measure(StartDistanceFeet, RoadwayLengthInFeet - length);
				Result r = Update();
				r += Move(CurrentFeatures(), history, f => f.FeetFromEntity >= at && f.FeetToEntity <= end ? new Piece[0]
					: new[] { new Piece(this, close(f.FeetFromEntity), close(f.FeetToEntity)) });
				r += Log(this, "ToolHistory_RemoveLength", at, end);
				return r;
			});
		}

		/// <summary>Gives the roadway a new start distance; its features move with it and keep their places along the road.</summary>
		public Result AlterRoadwayStart(bool history, User user, double start)
		{
			double shift = start - StartDistanceFeet;
			return InTransaction("RoadwayTool", () =>
			{
				Measure(start, RoadwayLengthInFeet);
				Result r = Update();
				r += Move(CurrentFeatures(), history, f => new[] { new Piece(this, f.FeetFromEntity + shift, f.FeetToEntity + shift) });
				r += Log(this, "ToolHistory_AlterStart", start, start, start - shift);
				return r;
			});
		}
	}
}
