using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// A named group of feature types that the roadway viewer shows, in the group's order; global (no user) or personal
	/// (the user's key). Its name is its ID.
	/// </summary>
	public interface IFeatureGroup : IComponent
	{
		int GroupKey { get; set; }
		string GroupName { get; set; }
		int UserKey { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWFEATGRP")]
	public class FeatureGroup : Component, IFeatureGroup
	{
		[Column("GROUPKEY", Key = true)] public int GroupKey { get; set; }
		[Column("GROUPNAME", ID = true)] public string GroupName { get; set; } = "";
		[Column("USERKEY")] public int UserKey { get; set; }

		/// <summary>By its key; a group without one by its user and name (as a user's "&lt; Current &gt;" group is found).</summary>
		public override Result Load() { return GroupKey > 1 ? base.Load() : LoadBy("UserKey", "GroupName"); }
	}

	public interface IFeatureGroupCollection : IComponentCollection { }

	public class FeatureGroupCollection : ComponentCollection<IFeatureGroup>, IFeatureGroupCollection { }

	/// <summary>
	/// A feature type in a group: its kind (ASSET, ATTRIBUTE, ELEMENT, LANE, MARKING, DISTMARK, or a row of other records
	/// such as INSP, RWINFO), the type's key and the place of its row.
	/// </summary>
	public interface IGroupFeature : IComponent
	{
		int GroupFeatureKey { get; set; }
		IFeatureGroup GroupKey { get; set; }
		string FeatureType { get; set; }
		int FeatureTypeKey { get; set; }
		int ViewOrder { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWGRPFEAT")]
	public class GroupFeature : Component, IGroupFeature
	{
		private IFeatureGroup group;

		[Column("GRPFEATKEY", Key = true)] public int GroupFeatureKey { get; set; }
		[Column("GROUPKEY")] public IFeatureGroup GroupKey { get { return Ref(ref group); } set { group = value; } }
		[Column("FEATTYPE")] public string FeatureType { get; set; } = "";
		[Column("FEATTYPEKEY")] public int FeatureTypeKey { get; set; }
		[Column("VIEWORDER")] public int ViewOrder { get; set; }
	}

	public interface IGroupFeatureCollection : IComponentCollection
	{
		int GroupKey { get; set; }
	}

	/// <summary>The features of one group, in their order.</summary>
	public class GroupFeatureCollection : ComponentCollection<IGroupFeature>, IGroupFeatureCollection
	{
		[Column("GROUPKEY")] public int GroupKey { get; set; }

		public GroupFeatureCollection() { SetOrderBy("ViewOrder", Welririx.Core.Data.OrderByDirection.Ascending); }
	}
}
