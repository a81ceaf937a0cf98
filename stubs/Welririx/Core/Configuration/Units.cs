// Stand-in for the host platform: units of measure from AssetManagement.config (UNITS/<kind>/UNIT with name,
// footmultiplier and abbreviation), and loading an XML file.
using System.Xml;
using Welririx.Core.Configuration;

namespace Welririx.Core.Configuration
{
	public class UnitOfMeasure
	{
		public string UnitName { get; set; }
		public double FootMultiplier { get; set; }

		/// <summary>A value in one unit in another (through feet).</summary>
		public static double Convert(double value, UnitOfMeasure from, UnitOfMeasure to)
		{
			return value * from.FootMultiplier / to.FootMultiplier;
		}
	}

	public class LinearUnit : UnitOfMeasure
	{
		/// <summary>The short name a distance is written with ("ft").</summary>
		public string Abbreviation { get; set; }
	}

	public static class UnitsConfig
	{
		/// <summary>The unit of a kind named so in AssetManagement.config, or null.</summary>
		public static XmlElement Find(string kind, string name)
		{
			XmlDocument doc = null;
			if (XmlUtils.LoadXMLDomFromFile(ServerApp.Path + "/AssetManagement.config", ref doc).HasFailed) return null;
			foreach (XmlElement e in doc.SelectNodes("//UNITS/" + kind + "/UNIT"))
				if (e.GetAttribute("name") == name) return e;
			return null;
		}

		public static LinearUnit Linear(string kind, string name)
		{
			XmlElement e = Find(kind, name);
			return e == null ? null : new LinearUnit { UnitName = name, FootMultiplier = Converter.CastToDouble(e.GetAttribute("footmultiplier")), Abbreviation = e.GetAttribute("abbreviation") };
		}
	}
}

namespace Welririx.Core
{
	public static class XmlUtils
	{
		public static Result LoadXMLDomFromFile(string path, ref XmlDocument document)
		{
			if (!System.IO.File.Exists(path)) return Result.Fail("No file " + path);
			document = new XmlDocument();
			document.Load(path);
			return Result.Success;
		}
	}

}

namespace Welririx.AssetManagement
{
	public static class AssetUnitsOfMeasure
	{
		public static UnitOfMeasure GetConfigUOM(string kind, string name) { return UnitsConfig.Linear(kind, name); }
	}
}
