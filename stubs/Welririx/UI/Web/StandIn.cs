// Stand-in for applets of other parts of the host that the module calls (the detail page wizard, the page editor):
// a page that shows what the applet was called with and closes back to the caller.
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public abstract class StandInApplet : ChildVisualApplet
	{
		public Result InitView(params object[] args)
		{
			SaveStateValue("StandIn.Args", GetType().FullName + "(" + string.Join(", ", args.Select(a => Converter.CastToString(a))) + ")");
			return OpenModalWindow(SiteUrl("/StandIn/StandIn.aspx"), 400, 300, GetType().Name);
		}

		protected override Result InitialLoad() { return SetControlValue("lbCalledWith", GetStateValue("StandIn.Args")); }

		/// <summary>Back to the caller, which gets nothing back.</summary>
		public Result StandInCloseRule() { return CloseModalView(false); }
	}
}

namespace Welririx.Core.AgencyUtils
{
	public class CreateDetailPageWizard : Welririx.UI.Web.StandInApplet { }
}

namespace Welririx.Content.Editor
{
	public class PageEditorApplet : Welririx.UI.Web.StandInApplet { }
}
