/*
 * Roadway variant of the inspection lookup applet. It supplies the roadway page and asset type,
 * and deletes an inspection only after loading it.
 */
using Welririx.AssetManagement;
using Welririx.Authentication;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class RWLookupServiceInspApplet : LookupServiceInspApplet
	{

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/Inspections/RWLookupServiceInsp.ascx";
			}
		}

		protected override int m_AssetType
		{
			get
			{
				return (int)AssetTypes.ROADWAY;
			}
		}


		public override Result InitView()
		{
			Result myResult = Result.Success;
			myResult = myResult + base.InitView();
			return myResult;
		}


		/// <summary>
		/// Loads the roadway service inspection whose InspectionNumber is InspKey and deletes it
		/// only when the load succeeds and finds data; otherwise the load result is returned.
		/// </summary>
		protected override Result DeleteInspection(int InspKey)
		{
			Result myResult = Result.Success;

			IRoadwayServiceInspection ro	= (IRoadwayServiceInspection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayServiceInspection", CurrentUser);
			ro.InspectionNumber	= InspKey;
			myResult	= ro.LoadByKey();

			if(myResult.IsSuccess && !myResult.IsNoDataFound)
			{
				myResult	= ro.Delete();
			}

			return myResult;
		}
	}

}
