/*
 * Roadway lookup used as a child applet: it runs its search without the stored search parameters.
 * Zooming to a selected roadway opens the info viewer with a pipe-delimited parameter string built
 * from the grid row.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.State;
using Welririx.UI.Web.Command;
using Welririx.UI.Web.Org;
using Welririx.UI.Web.PL;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Security.Authorization;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.Core.Security.Authentication;

namespace Welririx.AssetManagement.Roadway
{
	public class RoadwayLookupChildApplet : LookupRoadwayApplet
	{
		public override Result InitView()
		{
			// Don't use the stored Search Parameters on this applet.  Base Class makes use of this variable.
			this.UseCustomSearchCache = false;
			return InitialLoad();
		}
        public Result InitView(bool populateDefaultParameters)
        {
            // The flag is set before InitView, so the InitialLoad that InitView runs can read it.
            PopulateDefaultParameters = populateDefaultParameters;
            return InitView();
        }


		public override Result ZoomToRoadway(Object key)
		{
			Result result = Result.Success;

			GridState state = (GridState)GetControlValueContaining("gdSearch");

			if (state != null)
			{
				foreach (GridState.GridRow aRow in state.SelectedRows)
				{
					// Only selected rows are searched, and the first one whose first cell matches
					// the key is used.
					if (aRow.Cells[0].Value.ToString() == key.ToString())
					{
                        // For example, key 42 with cells 5 and 6 holding 10 and 250 gives
                        // "AssetKey=42|AssetType=…|FeetFromEntity=10|FeetToEntity=250"; the cells
                        // are read by position, and (int)key requires a boxed int.
                        string sParam = "AssetKey=" + (int)key + "|AssetType=" + (int)AssetTypes.ROADWAY;
                        sParam += "|FeetFromEntity=" + aRow.Cells[5].Value;
                        sParam += "|FeetToEntity=" + aRow.Cells[6].Value;

						CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, sParam);
						break;
					}
				}
			}

			return result;
		}
	}
}
