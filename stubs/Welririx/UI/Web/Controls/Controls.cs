// Stand-in for the host platform (Welririx.UI.Web.Controls): the page controls as System.Web.UI controls that
// render plain HTML. Their values live in the applet (control values by ID, bound component properties).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control whose posted form field (named by its ID) goes into the applet.</summary>
	public interface IPostedControl
	{
		string ID { get; }
		void Post(VisualApplet applet, string value);
	}

	public abstract class AppletControl : System.Web.UI.Control
	{
		/// <summary>Bind path "CompListId.Property": the component property the control shows and sets.</summary>
		public string Bind { get { return Attr("Bind", bind); } set { SetAttr("Bind", value, ref bind); } }
		private string bind;
		public string Caption { get; set; }
		/// <summary>The caption as code changes it.</summary>
		public string LabelText { get { return Attr("LabelText", Caption); } set { string c = Caption; SetAttr("LabelText", value, ref c); Caption = c; } }
		public int Width { get; set; }
		/// <summary>Whether the control takes input; what code sets is kept with the applet.</summary>
		public bool Enabled { get { return Attr("Enabled", enabled); } set { SetAttr("Enabled", value, ref enabled); } }
		private bool enabled = true;
		public bool IsVisible { get { return Attr("Visible", visible); } set { SetAttr("Visible", value, ref visible); } }
		private bool visible = true;
		public override bool Visible { get { return IsVisible; } set { IsVisible = value; } }
		/// <summary>The browser asks for a value before the form posts.</summary>
		public bool Required { get { return Attr("Required", required); } set { SetAttr("Required", value, ref required); } }
		private bool required;

		/// <summary>An attribute that code sets (or CmdSetControlAttribute) is kept with the applet; markup sets the field.</summary>
		protected T Attr<T>(string name, T markup)
		{
			object v;
			return Applet != null && Applet.ClientState.TryGetValue("attr:" + ID + ":" + name, out v) && v is T ? (T)v : markup;
		}

		protected void SetAttr<T>(string name, T value, ref T markup)
		{
			if (Applet != null) Applet.ClientState["attr:" + ID + ":" + name] = value; else markup = value;
		}

		/// <summary>The applet the control belongs to (an embedded applet's for a control of its view).</summary>
		protected VisualApplet Applet { get { Page p = Page as Page; return p == null ? null : p.OwnerOf(this); } }

		/// <summary>A control that code renames inside a swapped view keeps its new ID whenever the view is shown again.</summary>
		public override string ID
		{
			get { return base.ID; }
			set
			{
				string old = base.ID;
				base.ID = value;
				UserControlContainer box = Container;
				if (old != null && old != value && Applet != null && box != null) Applet.ClientState["id:" + box.ID + ":" + old] = value;
			}
		}

		internal UserControlContainer Container
		{
			get { for (System.Web.UI.Control c = Parent; c != null; c = c.Parent) if (c is UserControlContainer) return (UserControlContainer)c; return null; }
		}

		/// <summary>A control that CmdSetControlAttribute made invisible renders nothing.</summary>
		public override void RenderControl(HtmlTextWriter w)
		{
			if (IsVisible) base.RenderControl(w);
		}

		protected static string H(object v) { return HttpUtility.HtmlEncode(Format(v)); }
		protected static string A(object v) { return HttpUtility.HtmlAttributeEncode(Format(v)); }

		public static string Format(object v)
		{
			if (v == null || v is IReadOnlyComponent) return "";
			if (v is DateTime) return (DateTime)v == NullDefault.DateTimeDefault ? "" : ((DateTime)v).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			if (v is bool) return (bool)v ? "Y" : "N";
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		protected static string Js(string s) { return HttpUtility.JavaScriptStringEncode(s ?? ""); }

		/// <summary>A link that posts a rule with the control and argument it acts on.</summary>
		protected static string RuleLink(string rule, string control, string args, string text)
		{
			return "<a href=\"#\" onclick=\"return wx('" + A(Js(rule)) + "','" + A(Js(control)) + "','" + A(Js(args)) + "')\">" + H(text) + "</a>";
		}

		/// <summary>The control's value: one set by SetControlValue, else the bound property, else the last posted.</summary>
		protected object Value
		{
			get
			{
				VisualApplet a = Applet;
				if (a == null) return null;
				if (!a.ClientState.ContainsKey("set:" + ID) && !string.IsNullOrEmpty(Bind)) return a.CompList.GetValue(Bind);
				return a.VContext.ControlValues[ID];
			}
			set
			{
				VisualApplet a = Applet;
				if (a != null) a.SetControlValue(ID, value);
			}
		}

		protected void PostValue(VisualApplet applet, object value)
		{
			applet.VContext.ControlValues[ID] = value;
			applet.ClientState.Remove("set:" + ID);
			if (!string.IsNullOrEmpty(Bind)) applet.CompList.SetValue(Bind, value);
		}

		protected void RenderCaption(HtmlTextWriter w)
		{
			if (!string.IsNullOrEmpty(LabelText)) w.Write("<label for=\"" + A(ID) + "\">" + H(LabelText) + "</label> ");
		}

		protected void RenderValidation(HtmlTextWriter w)
		{
			object msg;
			if (Applet != null && Applet.ClientState.TryGetValue("msg:" + ID, out msg)) w.Write(" <span class=\"val\">" + H(msg) + "</span>");
		}
	}

	public class EditBox : AppletControl, IPostedControl
	{
		public bool ReadOnly { get; set; }
		/// <summary>On a search control: the property of the searched component that the box looks for.</summary>
		public string SearchField { get; set; }
		/// <summary>The rule of the box's popup button ("…"), posted with the box as its control.</summary>
		public string PopupRule { get; set; }
		/// <summary>The type a posted value is taken as ("Double", "Int32", "DateTime"); text where none is given.</summary>
		public string DataType { get; set; }
		/// <summary>The box's text; the value it gives is of the box's DataType, as a posted one is.</summary>
		public string Text { get { return Format(Value); } set { Value = Typed(value); } }
		public enum TextFormats { TEXT, NUMBER, DATE }
		/// <summary>What the box takes: a number renders as a number field with DecimalPlaces.</summary>
		public TextFormats FormatType { get { return Attr("FormatType", TextFormats.TEXT); } set { TextFormats m = TextFormats.TEXT; SetAttr("FormatType", value, ref m); } }
		public short DecimalPlaces { get { return Attr("DecimalPlaces", (short)0); } set { short m = 0; SetAttr("DecimalPlaces", value, ref m); } }
		public int MaxLength { get { return Attr("MaxLength", maxLength); } set { SetAttr("MaxLength", value, ref maxLength); } }
		private int maxLength;
		/// <summary>A popup button ("…") that posts OnPopupSelectedRule (else PopupRule).</summary>
		public bool HasPopupButton { get { return Attr("HasPopupButton", !string.IsNullOrEmpty(PopupRule)); } set { bool m = false; SetAttr("HasPopupButton", value, ref m); } }
		public string OnPopupSelectedRule { get { return Attr("OnPopupSelectedRule", PopupRule); } set { string m = null; SetAttr("OnPopupSelectedRule", value, ref m); } }
		/// <summary>The rule posted when the user changes the text.</summary>
		public string ChangeRule { get; set; }

		public void Post(VisualApplet applet, string value)
		{
			if (!ReadOnly) PostValue(applet, Typed(value));
		}

		private object Typed(string value) { return string.IsNullOrEmpty(DataType) ? value : Converter.StringToObject(value, System.Type.GetType("System." + DataType)); }

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div>");
			RenderCaption(w);
			bool number = FormatType == TextFormats.NUMBER;
			w.Write("<input type=\"" + (number ? "number\" step=\"" + A(Math.Pow(10, -DecimalPlaces)) : "text") + "\" id=\"" + A(ID) + "\" name=\"" + A(ID) + "\" value=\"" + A(Value) + "\"" +
				(ReadOnly || !Enabled ? " readonly" : "") + (Required ? " required" : "") + (MaxLength > 0 && !number ? " maxlength=\"" + MaxLength + "\"" : "") +
				(Applet != null && Equals(Applet.ClientState.ContainsKey("focus") ? Applet.ClientState["focus"] : null, ID) ? " autofocus" : "") +
				(string.IsNullOrEmpty(ChangeRule) ? "" : " onchange=\"return wx('" + A(Js(ChangeRule)) + "','" + A(Js(ID)) + "','')\"") + ">");
			if (HasPopupButton && !string.IsNullOrEmpty(OnPopupSelectedRule)) w.Write(" <button type=\"button\" onclick=\"return wx('" + A(Js(OnPopupSelectedRule)) + "','" + A(Js(ID)) + "','')\">…</button>");
			RenderValidation(w);
			w.Write("</div>");
		}
	}

	public class CheckBox : AppletControl, IPostedControl
	{
		public string Text { get; set; }
		public bool Checked { get { return Converter.StringToObject(Value, typeof(bool)) is bool b && b; } set { Value = value; } }
		/// <summary>The rule posted when the box is checked or unchecked.</summary>
		public string ChangeRule { get; set; }

		/// <summary>An unchecked box posts nothing: its marker field (ID__shown) says the form had it.</summary>
		public void Post(VisualApplet applet, string value) { PostValue(applet, value != null); }

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div><input type=\"hidden\" name=\"" + A(ID) + "__shown\" value=\"1\"><label><input type=\"checkbox\" name=\"" + A(ID) + "\" value=\"Y\"" +
				(Checked ? " checked" : "") + (string.IsNullOrEmpty(ChangeRule) ? "" : " onchange=\"wx('" + A(Js(ChangeRule)) + "','" + A(Js(ID)) + "','')\"") +
				"> " + H(Text ?? Caption) + "</label>");
			RenderValidation(w);
			w.Write("</div>");
		}
	}

	public class DropDownItem : System.Web.UI.Control
	{
		public string Text { get; set; }
		public string Value { get; set; }
		public DropDownItem() { }
		public DropDownItem(string text, string value, string image) { Text = text; Value = value; }
		public DropDownItem(string text, object value) { Text = text; Value = Format(value); }
		private static string Format(object v) { return AppletControl.Format(v); }
	}

	public class DropDownItemCollection : List<DropDownItem> { }

	public class DropDownBox : AppletControl, IPostedControl
	{
		private DropDownItemCollection items;

		/// <summary>The choices: those written in the markup, then those added by code (kept with the applet).</summary>
		public DropDownItemCollection Items
		{
			get
			{
				VisualApplet a = Applet;
				object kept = null;
				if (a != null && a.ClientState.TryGetValue("items:" + ID, out kept)) return (DropDownItemCollection)kept;
				if (items != null) return items;
				items = new DropDownItemCollection();
				items.AddRange(Controls.OfType<DropDownItem>());
				if (a != null) a.ClientState["items:" + ID] = items;
				return items;
			}
		}

		/// <summary>A collection of the CompList whose items are choices too: ListText shows, ListValue is the value.</summary>
		public string ListBind { get; set; }
		public string ListText { get; set; }
		public string ListValue { get; set; }

		internal IEnumerable<DropDownItem> AllItems
		{
			get
			{
				IEnumerable list = Applet == null || string.IsNullOrEmpty(ListBind) ? null : Applet.CompList.GetByID(ListBind) as IEnumerable;
				return list == null ? Items : Items.Concat(list.Cast<IReadOnlyComponent>().Select(c => new DropDownItem(Format(c.GetProperty(ListText)), c.GetProperty(ListValue))));
			}
		}

		/// <summary>Adds a choice (kept with the applet, as Items.Add).</summary>
		public void AddItem(DropDownItem item) { Items.Add(item); }

		/// <summary>
		/// The user picks a choice or types text of their own: the box posts the text, and its value is a
		/// DropDownExtendedValue (the value of the item of that text, else "", and the text).
		/// </summary>
		public bool Editable { get; set; }

		/// <summary>The text an editable box shows for its value.</summary>
		private string DisplayText(object v)
		{
			DropDownExtendedValue x = v as DropDownExtendedValue;
			if (x != null) return x.DisplayValue.Length > 0 || x.Value.Length == 0 ? x.DisplayValue : AllItems.Where(i => i.Value == x.Value).Select(i => i.Text).FirstOrDefault() ?? "";
			string s = Format(v);
			return AllItems.Where(i => i.Value == s).Select(i => i.Text).FirstOrDefault() ?? s;
		}

		/// <summary>The rule posted when the choice changes.</summary>
		public string ChangeRule { get; set; }
		public string SelectedValue { get { return Editable ? Format(Value) : Chosen; } set { Value = value; } }

		/// <summary>The choice a box that is not editable shows: an extended value with no value set by code shows the item of its text.</summary>
		private string Chosen
		{
			get
			{
				DropDownExtendedValue x = Value as DropDownExtendedValue;
				return x == null || x.Value.Length > 0 ? Format(Value) : AllItems.Where(i => i.Text == x.DisplayValue).Select(i => i.Value).FirstOrDefault() ?? "";
			}
		}
		/// <summary>The choice shown while the value is none of the choices.</summary>
		public string DefaultValue
		{
			get { object v = null; return Applet != null && Applet.ClientState.TryGetValue("default:" + ID, out v) ? (string)v : null; }
			set { Applet.ClientState["default:" + ID] = value; }
		}
		public string Text { get { return SelectedValue; } set { SelectedValue = value; } }
		public void Post(VisualApplet applet, string value)
		{
			if (!Editable) { PostValue(applet, value); return; }
			DropDownItem item = AllItems.FirstOrDefault(i => i.Text == value);
			PostValue(applet, new DropDownExtendedValue(item == null ? "" : item.Value, value));
		}

		/// <summary>An editable box: a text field with its choices as suggestions; choosing one posts the change rule.</summary>
		private void RenderEditable(HtmlTextWriter w)
		{
			string list = ID + "__list";
			w.Write("<div>");
			RenderCaption(w);
			w.Write("<input type=\"text\" id=\"" + A(ID) + "\" name=\"" + A(ID) + "\" list=\"" + A(list) + "\" value=\"" + A(DisplayText(Value)) + "\"" +
				(string.IsNullOrEmpty(ChangeRule) ? "" : " onchange=\"var v=this.value;if(Array.prototype.some.call(this.list.options,function(o){return o.value==v}))wx('" +
					A(Js(ChangeRule)) + "','" + A(Js(ID)) + "','')\"") + "><datalist id=\"" + A(list) + "\">");
			foreach (DropDownItem i in AllItems) w.Write("<option value=\"" + A(i.Text) + "\"></option>");
			w.Write("</datalist>");
			RenderValidation(w);
			w.Write("</div>");
		}

		protected override void Render(HtmlTextWriter w)
		{
			if (Editable) { RenderEditable(w); return; }
			string v = Chosen;
			if (!AllItems.Any(i => i.Value == v) && DefaultValue != null) v = DefaultValue;
			w.Write("<div>");
			RenderCaption(w);
			w.Write("<select id=\"" + A(ID) + "\" name=\"" + A(ID) + "\"" + (Required ? " required" : "") + (string.IsNullOrEmpty(ChangeRule) ? "" : " onchange=\"return wx('" + A(Js(ChangeRule)) + "','" + A(Js(ID)) + "','')\"") + ">");
			foreach (DropDownItem i in AllItems)
				w.Write("<option value=\"" + A(i.Value) + "\"" + (i.Value == v ? " selected" : "") + ">" + H(i.Text) + "</option>");
			w.Write("</select>");
			RenderValidation(w);
			w.Write("</div>");
		}
	}

	/// <summary>A choice among radio buttons; its items are DropDownItems.</summary>
	public class RadioButtonArray : DropDownBox
	{
		protected override void Render(HtmlTextWriter w)
		{
			string v = Format(Value);
			w.Write("<div id=\"" + A(ID) + "\">");
			RenderCaption(w);
			foreach (DropDownItem i in AllItems)
				w.Write("<label><input type=\"radio\" name=\"" + A(ID) + "\" value=\"" + A(i.Value) + "\"" + (i.Value == v ? " checked" : "") + "> " + H(i.Text) + "</label> ");
			RenderValidation(w);
			w.Write("</div>");
		}
	}

	public class Label : AppletControl
	{
		public string Text { get { return Value == null ? text : Format(Value); } set { text = value; Value = value; } }
		private string text;
		public bool AllowInternalLineBreak { get; set; }
		/// <summary>Style settings (position …); the plain page lays labels out in order and uses none.</summary>
		public Dictionary<string, string> Style { get; } = new Dictionary<string, string>();
		protected override void Render(HtmlTextWriter w) { w.Write("<div id=\"" + A(ID) + "\">"); RenderCaption(w); w.Write(H(Text) + "</div>"); }
	}

	public class MenuCommand : System.Web.UI.Control
	{
		public MenuCommand() { }
		public MenuCommand(string text, string rule) : this() { DisplayText = text; ServerRule = rule; }
		public string DisplayText { get; set; }
		public string ServerRule { get; set; }
		/// <summary>The argument the rule gets.</summary>
		public string Parameter { get; set; }
		/// <summary>Whether the command is offered; what code sets is kept with the applet.</summary>
		public bool IsInitiallyVisible
		{
			get { object v; VisualApplet a = (Page as Page)?.Applet; return a != null && ID != null && a.ClientState.TryGetValue("menu:" + ID, out v) ? (bool)v : visible; }
			set { VisualApplet a = (Page as Page)?.Applet; if (a != null && ID != null) a.ClientState["menu:" + ID] = value; else visible = value; }
		}
		private bool visible = true;
		protected override void Render(HtmlTextWriter w) { }
	}

	public class MenuCommandCollection : List<MenuCommand> { }

	public class Button : AppletControl
	{
		public enum PredefinedButtons { None, NextAsset, PrevAsset, Action, Save, Close, Cancel, eCancel, eAdHoc, eLevelDown, eHelp }
		private MenuCommandCollection menu;
		public string Text { get; set; }
		public string ServerRule { get; set; }
		public PredefinedButtons PredefinedType { get; set; }
		public MenuCommandCollection ContextMenu
		{
			get
			{
				if (menu == null) { menu = new MenuCommandCollection(); menu.AddRange(Controls.OfType<MenuCommand>()); }
				return menu;
			}
		}

		protected override void Render(HtmlTextWriter w)
		{
			if (!string.IsNullOrEmpty(ServerRule))
				w.Write("<button type=\"button\" id=\"" + A(ID) + "\" onclick=\"return wx('" + A(Js(ServerRule)) + "','" + A(Js(ID)) + "','')\">" + H(Text ?? ID) + "</button> ");
			List<MenuCommand> shown = ContextMenu.Where(m => m.IsInitiallyVisible && !string.IsNullOrEmpty(m.ServerRule)).ToList();
			if (shown.Count > 0)
			{
				w.Write("<span class=\"menu\">" + (string.IsNullOrEmpty(ServerRule) ? H(Text ?? "") + ":" : ""));
				foreach (MenuCommand m in shown) w.Write(RuleLink(m.ServerRule, ID, m.Parameter ?? "", m.DisplayText ?? m.ServerRule));
				w.Write("</span> ");
			}
		}
	}

	public class NavigationBar : AppletControl
	{
		/// <summary>The bar's buttons; removing one takes it off the bar.</summary>
		public ButtonList Items { get { return new ButtonList(this); } }

		public class ButtonList : IEnumerable<Button>
		{
			private readonly NavigationBar bar;
			internal ButtonList(NavigationBar bar) { this.bar = bar; }
			public void Remove(Button button) { bar.Controls.Remove(button); }
			public IEnumerator<Button> GetEnumerator() { return bar.Controls.OfType<Button>().ToList().GetEnumerator(); }
			IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		}
		protected override void Render(HtmlTextWriter w) { w.Write("<div class=\"nav\">"); RenderChildren(w); w.Write("</div>"); }
	}

	public class GroupBox : AppletControl
	{
		public string Text { get; set; }
		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<fieldset id=\"" + A(ID) + "\">" + (string.IsNullOrEmpty(Text ?? Caption) ? "" : "<legend>" + H(Text ?? Caption) + "</legend>"));
			RenderChildren(w);
			w.Write("</fieldset>");
		}
	}

	public class TabPage : GroupBox
	{
		/// <summary>Loads a user control into the tab page (kept with the applet, as a swapped view); it is in place at once.</summary>
		public Result LoadContent(string url)
		{
			VisualApplet a = Applet;
			return a == null ? Result.Fail("No applet") : a.SwapView(ID, url);
		}
	}

	/// <summary>Tab pages; all of them show, one after the other.</summary>
	public class TabPane : GroupBox { }

	/// <summary>The place a SwapView puts a user control.</summary>
	public class UserControlContainer : AppletControl
	{
		protected override void Render(HtmlTextWriter w) { w.Write("<div id=\"" + A(ID) + "\">"); RenderChildren(w); w.Write("</div>"); }
	}

	public class HTMLComments : EditBox { }

	/// <summary>The host's layout of a search: criteria above, the result grid below.</summary>
	public class SearchGridLayout : UserControlContainer { }

	/// <summary>Overrides binds of a user control container in the host's designer; it shows nothing here.</summary>
	public class UCCBindOverride : AppletControl
	{
		protected override void Render(HtmlTextWriter w) { }
	}

	/// <summary>A from-to range of two edit boxes (its children); its value is itself, this[0] the from box, this[1] the to box.</summary>
	public class SearchRange : AppletControl, IPostedControl
	{
		public EditBox this[int index] { get { return Controls.OfType<EditBox>().ElementAt(index); } }

		/// <summary>The from and to boxes as text boxes: their Text is the edit box's.</summary>
		public List<System.Web.UI.WebControls.TextBox> Items
		{
			get { return Controls.OfType<EditBox>().Select(b => (System.Web.UI.WebControls.TextBox)new BoxText(b)).ToList(); }
		}

		private sealed class BoxText : System.Web.UI.WebControls.TextBox
		{
			private readonly EditBox box;
			public BoxText(EditBox box) { this.box = box; ID = box.ID; }
			public override string Text { get { return box.Text; } set { box.Text = value; } }
		}

		public void Post(VisualApplet applet, string value) { applet.VContext.ControlValues[ID] = this; }

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div id=\"" + A(ID) + "\"><input type=\"hidden\" name=\"" + A(ID) + "\" value=\"1\">");
			RenderCaption(w);
			RenderChildren(w);
			w.Write("</div>");
		}
	}
}
