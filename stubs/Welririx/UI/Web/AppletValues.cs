// Stand-in for the host platform (Welririx.UI.Web): more of an applet's state and control values — a state value
// handed to the applet that called this one, and the short spelling of the control value by part of a control's ID.
using Welririx.Core;

namespace Welririx.UI.Web
{
	public abstract partial class VisualApplet
	{
		/// <summary>Keeps a state value with the applet that called this one (its callback reads it there).</summary>
		public Result SaveStateValueToParent(string key, object value)
		{
			return Parent == null ? Result.NoDataFound : Parent.SaveStateValue(key, value);
		}

		/// <summary>The value of the control whose ID contains the name (as GetControlValueContaining).</summary>
		public object GetControlValContaining(string name) { return GetControlValueContaining(name); }

		public T GetControlValContaining<T>(string name)
		{
			object v = GetControlValueContaining(name);
			return v is T ? (T)v : v == null ? default(T) : (T)Converter.StringToObject(v, typeof(T));
		}
	}
}
