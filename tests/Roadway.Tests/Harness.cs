using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Roadway.Tests
{
	/// <summary>One browser session: applets started and rules posted as the pages do, with the controls that the code looks up.</summary>
	public class Session
	{
		public readonly AppletHost Host = new AppletHost();
		public VisualApplet Current { get { return Host.Current; } }

		public Session Start(string moniker, params System.Web.UI.Control[] controls)
		{
			Host.Start(moniker);
			return Show(controls);
		}

		/// <summary>Puts the page's controls in place and runs InitialLoad, as showing the page does.</summary>
		public Session Show(params System.Web.UI.Control[] controls)
		{
			foreach (System.Web.UI.Control c in controls) Current.Page.Controls.Add(c);
			Result r = Host.Load(Current);
			if (r.HasFailed) throw new ResultException(r);
			return this;
		}

		/// <summary>Posts a rule as the page's form does; fields are "controlId=value".</summary>
		public Result Post(string rule, string control = null, string args = null, params string[] fields)
		{
			return Host.Dispatch(Current, rule, control, args, fields.ToDictionary(f => f.Substring(0, f.IndexOf('=')), f => f.Substring(f.IndexOf('=') + 1)));
		}

		/// <summary>
		/// Posts a rule as a browser submits the page's form: every shown control's value as the page shows it, with the
		/// given fields ("controlId=value") over them.
		/// </summary>
		public Result Submit(string rule, string control = null, string args = null, params string[] fields)
		{
			var form = new System.Collections.Generic.Dictionary<string, string>();
			foreach (IPostedControl c in Current.Page.PostedControls())
			{
				if (c is AppletControl && !((AppletControl)c).IsVisible) continue;
				if (c is Welririx.UI.Web.Controls.CheckBox) { form[c.ID + "__shown"] = "1"; if (((Welririx.UI.Web.Controls.CheckBox)c).Checked) form[c.ID] = "Y"; }
				else if (c is DropDownBox) form[c.ID] = Shown((DropDownBox)c);
				else if (c is EditBox) form[c.ID] = ((EditBox)c).Text;
				else if (c is SearchRange) form[c.ID] = "1";
			}
			foreach (string f in fields) form[f.Substring(0, f.IndexOf('='))] = f.Substring(f.IndexOf('=') + 1);
			return Host.Dispatch(Current, rule, control, args, form);
		}

		/// <summary>The choice a drop-down box shows: its value, else its default, else its first item.</summary>
		private static string Shown(DropDownBox box)
		{
			var items = box.Items.Select(i => i.Value).ToList();
			if (items.Contains(box.SelectedValue)) return box.SelectedValue;
			return box.DefaultValue != null && items.Contains(box.DefaultValue) ? box.DefaultValue : items.FirstOrDefault() ?? box.SelectedValue;
		}

		/// <summary>The roadway-definitions tree with a new roadway type expanded; returns the type's key.</summary>
		public static Session Definitions(out int roadwayType)
		{
			Session s = new Session().Start(typeof(Welririx.AssetManagement.Roadway.RoadwayManagementApplet).FullName);
			roadwayType = (int)(Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWTYPE (RWTYPE) VALUES (@p0)", Unique("RT")));
			s.Post("LoadChildrenRule", "Tree1", "RWTroot");
			s.Post("LoadChildrenRule", "Tree1", "Roadway." + roadwayType);
			return s;
		}

		/// <summary>Shows a tree picker (popup) page and picks the node, expanding the nodes on its way.</summary>
		public Result Pick(string selectRule, params string[] path)
		{
			Show();
			foreach (string node in path.Take(path.Length - 1)) Post("LoadChildrenRule", "Tree1", node);
			Post("OnClickNodeRule", "Tree1", path.Last());
			return Post(selectRule, "btnSelect");
		}
		public T Comp<T>(string id) { return (T)Current.CompList.GetByID(id); }

		public TreeNodeWeb Node(string treeId, string nodeId) { return ((Tree)Current.Page.FindAppletControl(treeId)).RootNode.Find(nodeId); }

		public string Message(string controlId)
		{
			object m;
			return Current.ClientState.TryGetValue("msg:" + controlId, out m) ? (string)m : null;
		}

		public static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant(); }

		public static int Count(string table, string where, params object[] args)
		{
			return Converter.CastToInt(Db.Query("SELECT COUNT(*) FROM ASSETMANAGEMENT_ROADWAY." + table + " WHERE " + where, args).Rows[0][0]);
		}
	}
}
