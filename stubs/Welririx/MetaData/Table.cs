// Stand-in for the host platform (Welririx.MetaData): the data dictionary's tables (METADATA.TBLDEFN); code tables
// (Type 'C') serve as validation lists.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.MetaData
{
	public interface ITable : IComponent
	{
		int Key { get; set; }
		string CommonID { get; set; }
		string Type { get; set; }
		string Description { get; set; }
		/// <summary>Whose table it is: its rows are the components "Owner.Name.CommonID".</summary>
		ProductFamily ProductFamily { get; }
	}

	public class ProductFamily
	{
		public string Owner { get; private set; }
		public string Name { get; private set; }
		public ProductFamily(string owner, string name) { Owner = owner; Name = name; }
	}

	[Table("METADATA.TBLDEFN")]
	public class Table : Component, ITable
	{
		[Column("TABLEKEY", Key = true)] public int Key { get; set; }
		[Column("COMMONID", ID = true)] public string CommonID { get; set; } = "";
		[Column("TYPE")] public string Type { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		/// <summary>The tables here are the host's code tables (type C): their rows are code values.</summary>
		public ProductFamily ProductFamily { get { return new ProductFamily("Welririx", "MetaData"); } }
	}

	/// <summary>A code of a code table (the component "Welririx.MetaData.TABLE"); it loads by table and code.</summary>
	[Table("METADATA.CODEVALUE")]
	public class CodeValue : Component
	{
		[Column("CODEKEY", Key = true)] public int Key { get; set; }
		[Column("TABLEID")] public string TableID { get; set; } = "";
		[Column("CODE")] public string Code { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
		public override Result Load() { return LoadBy("TableID", "Code"); }
	}

	public class CodeValueCollection : ComponentCollection<CodeValue>
	{
		[Column("TABLEID")] public string TableID { get; set; } = "";
	}
}
