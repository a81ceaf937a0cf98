/*
 * Opens the roadway asset search view, RoadwayAssetPopup.ascx, through the SearchApplet base.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;


namespace
	Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for RoadwayAssetPopupApplet.
	/// </summary>
	public class
		RoadwayAssetPopupApplet
			:
		SearchApplet
	{
		/// <summary>
		/// A non-empty Val becomes a LIKE filter on Roadway.ID, stored in the session under
		/// SessionInitialValues before the base view opens; a null or empty Val stores an empty
		/// filter collection. The other overloads leave the session untouched.
		/// </summary>
		public Result InitView( string	Val )
		{
			DBOperativeCollection ops = new DBOperativeCollection();
			if ( Val != null && Val.Length > 0 )
			{
				ops.Add( new IDOperativeByCommonID("AssetManagement.Roadway","Roadway.ID",ComparisonOperator.IsLike,Val ) );
			}

			this.VContext.Session[ this.SessionInitialValues ] = ops;
			return base.InitView( true, false, this.PagePath + "/RoadwayAssetPopup.ascx" );
		}
		#region public methods
		/// <summary>
		/// This form always opens modally; InitView(bool) lets the caller choose.
		/// </summary>
		public override Result InitView()
		{
			return base.InitView( true, false, this.PagePath + "/RoadwayAssetPopup.ascx" );
		}

		public Result
		InitView(bool modal)
		{
			return base.InitView(modal,false,this.PagePath+"/RoadwayAssetPopup.ascx");
		}
		#endregion
		protected override Result 
		InitialLoad()
		{
			Result oResult = Result.Success;
			oResult += base.InitialLoad();
			return oResult;
		}
	}
}
