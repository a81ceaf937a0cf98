using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A kind of asset (by the host's asset type key) that can be placed on roadways of a roadway type.</summary>
	/// <summary>The key of a roadway type's asset type: the host's asset type.</summary>
	public interface IAssetTypeBase : IComponent { int AssetTypeKey { get; set; } }

	public interface IAssetType : IAssetTypeBase
	{
		Welririx.AssetManagement.IAssetTypeBase AssetTypeKey_Reference { get; }
		int RoadwayType { get; set; }
		string AttachmentMethod { get; set; }
		string DetailPage { get; set; }
		/// <summary>The right-of-way positioning trait (A any, R required, N none).</summary>
		string RightOfWayPositioning { get; set; }
		/// <summary>The host asset type's code.</summary>
		string Code { get; }
		void CopyFrom(IComponent source);
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWASSETTYPE")]
	public class AssetType : Component, IAssetType
	{
		public static readonly string ComponentName = typeof(AssetType).FullName;
		private Welririx.AssetManagement.IAssetTypeBase reference;

		[Column("COMPTYPE", Key = true)] public int AssetTypeKey { get; set; }
		[Column("RWTYPEKEY", Key = true)] public int RoadwayType { get; set; }
		[Column("ATTACHMETH")] public string AttachmentMethod { get; set; } = "";
		[Column("DETAILPG")] public string DetailPage { get; set; } = "";
		[Column("ROWPTRAIT")] public string RightOfWayPositioning { get; set; } = "";
		public string Code { get { return AssetTypeKey_Reference.Code; } }

		/// <summary>By both keys; with no roadway type, the first roadway type's link of the asset type (the template a copy starts from).</summary>
		public override Result LoadByKey() { return RoadwayType > 0 ? Load() : LoadBy("AssetTypeKey"); }

		/// <summary>The host's asset type behind AssetTypeKey.</summary>
		public Welririx.AssetManagement.IAssetTypeBase AssetTypeKey_Reference
		{
			get
			{
				if (reference == null || reference.AssetType != AssetTypeKey)
				{
					reference = (Welririx.AssetManagement.IAssetTypeBase)ServerApp.NewComponent("Welririx.AssetManagement.AssetTypeBase");
					reference.AssetType = AssetTypeKey;
					reference.Load();
				}
				return reference;
			}
		}
	}

	public interface IAssetTypeCollection : IComponentCollection
	{
		int RoadwayType { get; set; }
		int AssetTypeKey { get; set; }
	}

	public class AssetTypeCollection : ComponentCollection<IAssetType>, IAssetTypeCollection
	{
		public static readonly string ComponentName = typeof(AssetTypeCollection).FullName;
		[Column("RWTYPEKEY")] public int RoadwayType { get; set; }
		[Column("COMPTYPE")] public int AssetTypeKey { get; set; }
	}
}
