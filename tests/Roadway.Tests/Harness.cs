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

		public Result Post(string rule, string control = null, string args = null) { return Host.Dispatch(Current, rule, control, args, null); }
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
