/*
 * Opens the roadway inspection viewer for one roadway chosen in the search grid, passing along the
 * distance range stored on its row.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Staff.Web;
using Welririx.Counter;
using Welririx.AssetMapping;

namespace Welririx.AssetManagement.Roadway
{
	public class ConditionViewerApplet : BaseLookupRoadwayApplet
	{
        public override Result ZoomToRoadway(object key)
        {
            Result rslt = Result.Success;

            GridState gdSearch = (GridState)(GetControlValueContaining("gdSearch"));
            double distanceFrom;
            double distanceTo;

            // Only selected rows are checked, and keys are matched by their string form. The first
            // match opens the child applet with the key cast to int; if none match, the result
            // stays Success and nothing opens.
            foreach (GridState.GridRow row in gdSearch.SelectedRows)
            {
                if (row.Cells.GetByInternalColumnID("Key").Value.ToString() == key.ToString())
                {
                    distanceFrom = (double)row.Cells.GetByInternalColumnID("DistanceFrom").Value;
                    distanceTo = (double)row.Cells.GetByInternalColumnID("DistanceTo").Value;

                    rslt = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInspViewerApplet", null, (int)key, distanceFrom, distanceTo);

                    break;
                }
            }

            return rslt;
        }
	}
}
