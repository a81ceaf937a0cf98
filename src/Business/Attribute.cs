using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>An attribute value on a stretch of a roadway: text or list value, a number or a date by the attribute type.</summary>
	public interface IRWAttributeBase : IPlacedFeature { IAttributeType AttributeDefinition { get; set; } }

	public interface IRWAttribute : IRWAttributeBase
	{
		int RoadwayAttributeKey { get; set; }
		/// <summary>The attribute type's data type (TEXT, NUMBER, DATE, LIST …), which says which value the attribute has.</summary>
		string AttributeType { get; set; }
		string SchematicIcon { get; set; }
		double FloatFieldValue { get; set; }
		DateTime DateFieldValue { get; set; }
		/// <summary>Replaced by a later value (or cut back by one); kept as history.</summary>
		bool IsExpired { get; set; }
		void CopyFrom(IComponent source);
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWATTR")]
	public class RWAttribute : PlacedFeature, IRWAttribute
	{
		private IAttributeType definition;

		[Column("ATTRKEY", Key = true)] public int RoadwayAttributeKey { get; set; }
		[Column("ATTTYPEKEY")] public IAttributeType AttributeDefinition { get { return Ref(ref definition); } set { definition = value; } }
		[Column("NUMVALUE")] public double FloatFieldValue { get; set; }
		[Column("DATEVALUE")] public DateTime DateFieldValue { get; set; } = NullDefault.DateTimeDefault;
		[Column("ICON")] public string SchematicIcon { get; set; } = "NONE";
		[Column("ISEXPIRED")] public bool IsExpired { get; set; }
		/// <summary>The attribute type's data type, unless set.</summary>
		public string AttributeType { get { return attributeType ?? AttributeDefinition.AttributeType; } set { attributeType = value; } }
		private string attributeType;
	}

	public interface IRWAttributeCollection : IPlacedFeatureCollection { int AttributeDefinition { get; set; } }
	public class RWAttributeCollection : ComponentCollection<IRWAttribute>, IRWAttributeCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("ATTTYPEKEY")] public int AttributeDefinition { get; set; }
	}
}
