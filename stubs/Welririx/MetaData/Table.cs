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
	}

	[Table("METADATA.TBLDEFN")]
	public class Table : Component, ITable
	{
		[Column("TABLEKEY", Key = true)] public int Key { get; set; }
		[Column("COMMONID", ID = true)] public string CommonID { get; set; } = "";
		[Column("TYPE")] public string Type { get; set; } = "";
		[Column("DESCRIPT")] public string Description { get; set; } = "";
	}
}
