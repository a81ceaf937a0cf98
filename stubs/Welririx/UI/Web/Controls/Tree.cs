// Stand-in for the host platform (Welririx.UI.Web.Controls): the tree, its nodes and selection, and the tree
// commands. The nodes are kept with the applet; a click, an expand or a menu command posts its rule with the node.
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public enum TreeCheckedState { UncheckedNotSet, Unchecked, Checked }

	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; }
	}

	public class TreeNodeCollection : List<TreeNodeWeb> { }

	public class TreeNodeWeb
	{
		public TreeNodeWeb() { }
		public TreeNodeWeb(string nodeId, string displayText) { NodeId = nodeId; DisplayText = displayText; MightHaveChildren = true; }

		public string NodeId { get; set; }
		public string DisplayText { get; set; }
		public bool IsThreeStateSpecialChild { get; set; }
		public bool AllowUserCut { get; set; }
		public bool AllowUserPaste { get; set; }
		public TreeCheckedState CheckedState { get; set; }
		public bool IsSortedByText { get; set; }
		public bool IsThreeStateParent { get; set; }
		public bool HasCheckBox { get; set; }
		public bool MightHaveChildren { get; set; }
		public bool IsInitiallyExpanded { get; set; }
		public string IconUrl { get; set; }
		public TreeNodeCollection Children { get; } = new TreeNodeCollection();
		public MenuCommandCollection ContextMenu { get; set; } = new MenuCommandCollection();
		/// <summary>Children have been asked for; no more can be.</summary>
		public bool Expanded, NoMore;

		public TreeNodeWeb Find(string id)
		{
			if (NodeId == id) return this;
			foreach (TreeNodeWeb c in Children) { TreeNodeWeb f = c.Find(id); if (f != null) return f; }
			return null;
		}
	}

	public class Tree : AppletControl
	{
		public string RootNodeId { get; set; } = "Root";
		public string RootText { get; set; }
		public string ClickRule { get; set; } = "OnClickNodeRule";
		public string ExpandRule { get; set; } = "LoadChildrenRule";

		/// <summary>Whether the root node shows as a node (kept with the applet), or only its children.</summary>
		public bool ShowRootNode
		{
			get { object v; return Applet.ClientState.TryGetValue("showroot:" + ID, out v) ? (bool)v : !string.IsNullOrEmpty(RootText); }
			set { Applet.ClientState["showroot:" + ID] = value; }
		}

		internal static TreeNodeWeb Model(VisualApplet applet, string treeId, string rootId)
		{
			object m;
			if (!applet.ClientState.TryGetValue("tree:" + treeId, out m))
				applet.ClientState["tree:" + treeId] = m = new TreeNodeWeb(rootId ?? "Root", "");
			return (TreeNodeWeb)m;
		}

		public TreeNodeWeb RootNode { get { TreeNodeWeb r = Model(Applet, ID, RootNodeId); if (r.DisplayText == "") r.DisplayText = RootText ?? ""; return r; } }

		protected override void Render(HtmlTextWriter w)
		{
			TreeNodeWeb root = RootNode;
			w.Write("<ul class=\"tree\" id=\"" + A(ID) + "\">");
			if (!ShowRootNode) foreach (TreeNodeWeb c in root.Children) RenderNode(w, c);
			else RenderNode(w, root);
			w.Write("</ul>");
		}

		private void RenderNode(HtmlTextWriter w, TreeNodeWeb n)
		{
			string selected = (Applet.GetControlValue(ID) as TreeSelectionState)?.ActionNodeId;
			w.Write("<li>");
			if (n.MightHaveChildren && !n.NoMore && !n.Expanded) w.Write(RuleLink(ExpandRule, ID, n.NodeId, "[+]") + " ");
			w.Write(n.NodeId == selected ? "<b>" + RuleLink(ClickRule, ID, n.NodeId, n.DisplayText) + "</b>" : RuleLink(ClickRule, ID, n.NodeId, n.DisplayText));
			if (n.ContextMenu.Count > 0)
			{
				w.Write("<span class=\"menu\">");
				foreach (MenuCommand m in n.ContextMenu) w.Write(RuleLink(m.ServerRule, ID, n.NodeId, m.DisplayText));
				w.Write("</span>");
			}
			IEnumerable<TreeNodeWeb> children = n.Children;
			if (children.Any())
			{
				w.Write("<ul class=\"tree\">");
				foreach (TreeNodeWeb c in children.OrderBy(c => c.DisplayText)) RenderNode(w, c);
				w.Write("</ul>");
			}
			w.Write("</li>");
		}
	}

	/// <summary>A command to the client; it changes what the applet's controls show.</summary>
	public abstract class ClientCommand
	{
		internal abstract void Apply(VisualApplet applet);
	}

	public abstract class TreeCommand : ClientCommand
	{
		protected readonly string TreeId, NodeId;
		protected TreeCommand(string treeId, string nodeId) { TreeId = treeId; NodeId = nodeId; }
		protected TreeNodeWeb Node(VisualApplet a) { return Tree.Model(a, TreeId, null).Find(NodeId); }
	}

	public class CmdAddTreeNode : TreeCommand
	{
		private readonly TreeNodeWeb node;

		public CmdAddTreeNode(string treeId, string parentId, TreeNodeWeb node) : base(treeId, parentId) { this.node = node; }

		/// <summary>icon: the node's icon ("page", "none").</summary>
		public CmdAddTreeNode(string treeId, string parentId, string nodeId, string text, string icon)
			: this(treeId, parentId, new TreeNodeWeb(nodeId, text) { IconUrl = icon }) { }

		internal override void Apply(VisualApplet a)
		{
			TreeNodeWeb parent = Node(a);
			if (parent == null) return;
			parent.Children.RemoveAll(c => c.NodeId == node.NodeId);
			parent.Children.Add(node);
			parent.Expanded = true;
		}
	}

	public class CmdResetNode : TreeCommand
	{
		public CmdResetNode(string treeId, string nodeId) : base(treeId, nodeId) { }
		internal override void Apply(VisualApplet a)
		{
			TreeNodeWeb n = Node(a);
			if (n != null) { n.Children.Clear(); n.Expanded = true; }
		}
	}

	public class CmdNoMoreTreeNodes : TreeCommand
	{
		public CmdNoMoreTreeNodes(string treeId, string nodeId) : base(treeId, nodeId) { }
		internal override void Apply(VisualApplet a) { TreeNodeWeb n = Node(a); if (n != null) n.NoMore = true; }
	}

	public class CmdAddTreeContextMenuCommands : TreeCommand
	{
		private readonly MenuCommandCollection commands;
		public CmdAddTreeContextMenuCommands(string treeId, string nodeId, bool replace, MenuCommandCollection commands) : base(treeId, nodeId) { this.commands = commands; }
		internal override void Apply(VisualApplet a) { TreeNodeWeb n = Node(a); if (n != null) n.ContextMenu = commands; }
	}

	/// <summary>A message shown beside a control on the next render.</summary>
	public class CmdSetValidationMsg : ClientCommand
	{
		private readonly string controlId, message;
		public CmdSetValidationMsg(string controlId, string message) { this.controlId = controlId; this.message = message; }
		internal override void Apply(VisualApplet a) { a.ClientState["msg:" + controlId] = message; }
	}

	public class CmdSetPageLevelMsg : ClientCommand
	{
		private readonly string message;
		public CmdSetPageLevelMsg(string title, string message, bool isError) { this.message = (string.IsNullOrEmpty(title) ? "" : title + ": ") + message; }
		internal override void Apply(VisualApplet a) { a.OpenMessageBox(message); }
	}

	/// <summary>Sets an attribute of a control (Visible, Enabled …) for the next render.</summary>
	public class CmdSetControlAttribute : ClientCommand
	{
		private readonly string controlId, attribute;
		private readonly object value;
		public CmdSetControlAttribute(string controlId, string attribute, object value) { this.controlId = controlId; this.attribute = attribute; this.value = value; }
		internal override void Apply(VisualApplet a) { a.ClientState["attr:" + controlId + ":" + attribute] = value; }
	}

	public class CmdSetControlValue : ClientCommand
	{
		private readonly string controlId;
		private readonly object value;
		public CmdSetControlValue(string controlId, object value) { this.controlId = controlId; this.value = value; }
		internal override void Apply(VisualApplet a) { a.SetControlValue(controlId, value); }
	}

	/// <summary>A script for the host's client-side map viewer; the stand-in pages have no such viewer, so none is run.</summary>
	public class CmdRenderScript : ClientCommand
	{
		public CmdRenderScript(string script) { }
		internal override void Apply(VisualApplet a) { }
	}

	/// <summary>The control the browser puts the cursor in.</summary>
	public class CmdSetFocus : ClientCommand
	{
		private readonly string controlId;
		public CmdSetFocus(string controlId) { this.controlId = controlId; }
		internal override void Apply(VisualApplet a) { a.ClientState["focus"] = controlId; }
	}

	/// <summary>Replaces the choices of a drop-down box.</summary>
	public class CmdSetDropDownBoxSelections : ClientCommand
	{
		private readonly string controlId;
		private readonly DropDownItemCollection items = new DropDownItemCollection();
		public CmdSetDropDownBoxSelections(string controlId) { this.controlId = controlId; }
		public void AddSelection(string text, string value) { items.Add(new DropDownItem(text, value, "")); }
		internal override void Apply(VisualApplet a) { a.ClientState["items:" + controlId] = items; }
	}

	/// <summary>Tab panes show all their tabs at once here, so choosing one has nothing to do.</summary>
	public class CmdSetCurrentTab : ClientCommand
	{
		public CmdSetCurrentTab(string tabPaneId, string tabName) { }
		internal override void Apply(VisualApplet a) { }
	}

	/// <summary>A message box: its text, the buttons it offers and the handler that gets the answer ("YES", "NO", "OK").</summary>
	public class CmdShowMessageBox
	{
		public enum MessageBoxType { OK, YesNo, YesNoCancel }
		public enum MessageBoxButton { One, Two, Three, Yes, No, OK }
	}

	/// <summary>Grids render from their data on every page, so a refresh has nothing more to do.</summary>
	public class CmdModifyGrid : ClientCommand
	{
		public CmdModifyGrid(string gridId) { }
		internal override void Apply(VisualApplet a) { }
	}
}
