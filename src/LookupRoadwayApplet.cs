using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.State;
using Welririx.UI.Web.Command;
using Welririx.UI.Web.Org;
using Welririx.UI.Web.PL;
using System.Collections.Generic;
using Welririx.UI.Web.Events;
using System.Web;
using Welririx.UI.Web.Controls;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Roadway search applet that opens a roadway's details for the selected distance stretch and
    /// sends roadways to the map.
    /// </summary>
    public class LookupRoadwayApplet : BaseLookupRoadwayApplet
    {
        public override Result ZoomToRoadway(Object key)
        {
            Result result = Result.Success;
                        
            GridState state = (GridState)GetControlValueContaining("gdSearch");

            foreach (GridState.GridRow aRow in state.SelectedRows)
            {
                // Only selected rows are searched, so a key whose row is not selected opens
                // nothing. The keys are compared as strings.
                if (aRow.Cells.GetByInternalColumnID("Key").Value.ToString() == key.ToString())
                {
                    // The casts need the cells to hold doubles; a null or other type throws.
                    double iFeetFromEntity = (double)aRow.Cells.GetByInternalColumnID("DistanceFrom").Value;
                    double iFeetToEntity = (double)aRow.Cells.GetByInternalColumnID("DistanceTo").Value;

                    // Opens the viewer once for the first matching row; the break stops the search
                    // there.
                    CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, (int)key, iFeetFromEntity, iFeetToEntity);
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// This method builds a collection of either the selected rows or all rows
        /// of whatever is currently loaded in the grid (gdSearch).
        /// </summary>
        /// <param name="p_sMapID">Indicates which features to send to the livemap for display</param>
        /// <returns>Result object indicting success or failure</returns>
        public Result OpenMapWindow(string p_sMapID)
        {
            Result result = Result.Success;
            List<IComponent> arrExtraComponents = new List<IComponent>();

            // MapID value is of the format:  AM.RoadwayMapModule|0   OR   AM.RoadwayMapModule|1
            // The first part indicates which Mod to launch, and the second part indicates whether
            // to only bring selected roadways (0), or all roadways (1) back.
            ArrayList arrAssetFilters = new ArrayList();
            string sMapID = "";
            string sSelectionMode = "";

            // For example, "AM.RoadwayMapModule|1" gives the module "AM.RoadwayMapModule" and the
            // mode "1".
            SplitMapID(p_sMapID, out sMapID, out sSelectionMode);

            GridState gsGrid = (GridState)GetControlValueContaining("gdSearch");
            // If the grid is empty, no keys are collected, but the map is still opened with an
            // empty list.
            if ((gsGrid != null) && (gsGrid.Data != null) && (gsGrid.Data.Table != null) && (gsGrid.Data.Table.Rows != null))
            {
                // get selected asset keys
                if (sSelectionMode == "0")
                {
                    foreach (GridState.GridRow aRow in gsGrid.SelectedRows)
                    {
                        arrAssetFilters.Add(aRow.Cells["Roadway.AssetKey"].Value);
                    }
                }

                // get all asset keys
                if (sSelectionMode == "1")
                {
                    foreach (DataRow aRow in gsGrid.Data.Table.Rows)
                    {
                        // In mode 1 the first column of each row must be the roadway asset key.
                        arrAssetFilters.Add(aRow[0]);
                        
                    }
                }
            }

            foreach (int aKey in arrAssetFilters)
            {
                // Load the Roadway with the given key
                IRoadway boRoadway = NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser) as IRoadway;
                if (boRoadway != null)
                {
                    boRoadway.AssetKey = aKey;
                    // Load results are combined into one result; a failed load still adds the
                    // roadway to the list.
                    result += boRoadway.LoadByKey();
                    arrExtraComponents.Add(boRoadway);
                }
            }

            // The map call always runs, whatever the earlier load results were.
            result += CallChildApplet("Welririx.GIS.MainMapApplet", new EventDelegate(this.MapDelegate), sMapID, sSelectionMode, arrExtraComponents);
            return result;
        }
    }
}
