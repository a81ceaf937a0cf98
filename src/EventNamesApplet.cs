using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway 
{
	/// <summary>
	/// Child applet that lists, adds, edits and deletes the handlers of one event. The owner
	/// moniker and event name are kept in view state across postbacks.
	/// </summary>
	public class EventNamesApplet : ChildVisualApplet
	{
		#region member variables

        private string          m_owner;
        private string          m_evtName;

        #endregion
        #region opbject initialization

        /// <summary>
        /// Sole Constructor.
        /// </summary>
		public EventNamesApplet()
		{
		}

        /// <summary>
        /// Called when an applet is Opened.
        /// </summary>
        /// <param name="owner">The monicker to open.</param>
        /// <returns>A Result Code.</returns>
        /// <remarks>
        /// Will call OpenModalWindow. Use parameter passing when overriding from a
        /// parent applet.
        /// </remarks>
        ///
        public Result InitView(string owner, string evtName)
        {
            // These are saved by SaveStateSettings and read back by RetrieveStateSettings, because
            // each postback builds a new applet.
            m_owner = owner;
            m_evtName = evtName;
            string pageUrl = this.PagePath + "/EventNames.aspx";
            IRoadway comp = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            string sUpdateCalcMessage = "";

            ServerApplication.Strings.LoadLocalString(ref sUpdateCalcMessage, comp, "EventNamesApplet_UpdateCondIndex");

            //this call should load the page and show it
            this.OpenModalWindow(pageUrl, 600, 436, sUpdateCalcMessage);

            return Result.Success;
        }

        protected override Result InitialLoad()
        {
            Result rc = Result.Success;

            // This cast assumes the applet is shown on EventNames.aspx.
            EventNames page = base.Page as EventNames;

            DataTable data;
            rc = LoadGrid(out data);
            if (rc.IsSuccess)
            {
                page.SelectionGrid.AddData(data);
                // KeyColumn must match a column name created in LoadGrid.
                page.SelectionGrid.KeyColumn = "gridHandlerKey";
            }

			return rc;
        }

        /// <summary>
        /// Should return the path of the form that the applet uses.
        /// This is essential for navigation.
        /// </summary>
        /// <returns>Data filled with the Web page Url of the Form.</returns>
        /// <remarks>
        /// Called by applet navigation
        /// </remarks>
        /// 
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("EventNames.aspx", "Welririx.AssetManagement.Roadway.EventNamesApplet", "WelririxEvents"));
            return Result.Success;
        }
        ///
        /// <summary>
        /// The page this applet shows its data with.
        /// </summary>
        /// <remarks>PageUrl is the page that this applet shows data with.</remarks>
        /// 
        protected override string PageUrl
        {
            get
            {
                return base.PagePath + "/EventNames.aspx";
            }
        }

        /// <summary>
        /// Defines the component lists the applet will use.
        /// </summary>
        /// <returns>A Result Code.</returns>
        /// 
        protected override Result SetDefaultValues()
        {
            Result rc = base.SetDefaultValues();

            //Add collections used by the applet
            base.CompList.Add("Welririx.Core.WelririxEventCollection", "WelririxEvents");

            return rc;
        }
        /// <summary>
        /// Loads the current applet View from saved state.
        /// </summary>
        ///
		protected override Result RetrieveStateSettings()
		{
            Result rc = base.RetrieveStateSettings();
            
            m_owner = (string)GetStateValue("owner");
            m_evtName = (string)GetStateValue("evtName");

            return rc;
		}
        /// <summary>
        /// Saves the current applet View to a stable condition.
        /// </summary>
        /// <param name="final">Determines whether the data should be clearedat the end of the operation.</param>
        // 
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);

            SaveStateValue("owner", m_owner);
            SaveStateValue("evtName", m_evtName);
		}
        /// <summary>
        /// Removes extraneous data from the view.
        /// </summary>
        /// 
		protected override void CleanUpStateSettings()
		{
            base.CleanUpStateSettings();
            ClearStateValue("owner");
            ClearStateValue("evtName");
		}
		#endregion

        #region private members

        /// <summary>
        /// Builds a two-column table of handler keys and names. If the event fails to load, the
        /// table is returned empty along with the failing result.
        /// </summary>
        private Result LoadGrid(out DataTable data)
        {
            Result rc = Result.Success;

            data = new DataTable();
            data.Columns.Add("gridHandlerKey");
            data.Columns.Add("gridHandlerName");

            IWelririxEvent evt = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, base.CurrentUser);

            // The owner moniker supplies both the product family and the business object, and
            // together with the name these identify the event.
            evt.ProductFamilyName = Moniker.GetFamilyName(m_owner);
            evt.BusinessObjectName = Moniker.GetCompName(m_owner);
            evt.Name = m_evtName;

            rc = evt.Load();

            if (rc.IsSuccess)
            {
                evt.AssociatedEvents.Load();

                IEventHandlerCollection hCol = evt.AssociatedEvents;

                foreach (IEventHandler handler in hCol)
                {
                    DataRow newRow = data.NewRow();

                    newRow["gridHandlerKey"] = handler.HandlerKey;
                    newRow["gridHandlerName"] = handler.HandlerDisplayName;
                    data.Rows.Add(newRow);
                }
            }

            return rc;
        }

        #endregion

        #region public callbacks
        //
        // Callbacks for button operations.
        //
        public Result EditCalculation(string methodName)
        {
            Result rc = Result.Success;

            GridState gState = (GridState)GetControlValue("calcGrid");

            string appletName = "Welririx.EventMaintenance.CodeEventApplet";

            EventDelegate eDel = new EventDelegate(this.RefreshGrid);

            // Editing passes the method name as a fifth argument; adding passes only the first
            // three. RefreshGrid runs when the child applet closes.
            rc = base.CallChildApplet(appletName, eDel, new object[] { m_owner, m_evtName, "component", "", methodName });

            return rc;
        }

        public Result AddNewCalculation()
        {
            Result rc = Result.Success;

            string appletName = "Welririx.EventMaintenance.CodeEventApplet";

            EventDelegate eDel = new EventDelegate(this.RefreshGrid);

            rc = base.CallChildApplet(appletName, eDel, new object[] { m_owner, m_evtName, "component" });

            return rc;
        }

        public Result DeleteCalculation()
        {
            GridState gState = (GridState)GetControlValue("calcGrid");
            // Only the first deleted key is handled, and the grid must report at least one.
            int nPkey = int.Parse((string)gState.DeletedKeys[0]);

            IEventHandler handler = (IEventHandler)ServerApplication.NewComponent("Welririx.Core.EventHandler", null, base.CurrentUser);
            handler.HandlerKey = nPkey;
            Result rc = handler.Load();
            if (rc.IsSuccess)
            {
                // Results are combined with + so that a failure in load or begin carries into the
                // checks that follow.
                rc = rc + handler.BeginTransaction("DeleteCalculation");
                try
                {
                    rc = rc + handler.Delete();
                    if (rc.IsSuccess)
                    {
                        rc = handler.CommitTransaction("DeleteCalculation");
                        if (rc.IsSuccess)
                        {
                            // The grid is rebuilt only after the commit succeeds, so a failed
                            // delete leaves the shown rows as they were.
                            gState.ClearData();
                            DataTable data;
                            rc = LoadGrid(out data);
                            if (rc.IsSuccess)
                            {
                                rc = gState.AddData(data);
                            }
                        }
                    }
                    else
                    {
                        handler.RollBackTransaction("DeleteCalculation");
                    }
                }
                catch
                {
                    // Any exception rolls back the transaction. The result is left as it was
                    // before the exception.
                    handler.RollBackTransaction("DeleteCalculation");
                }
            }     
            return rc;
        }
        public Result SelectedCalculation()
        {
            GridState gState = (GridState)GetControlValue("calcGrid");

            return CloseModalView(gState);
        }

        public Result CancelCalculation()
        {
            return CloseModalView();
        }

        /// <summary>
        /// Called when the child applet closes; the parameters are ignored.
        /// </summary>
        public Result RefreshGrid(params object[] parms)
        {
            Result rc = Result.Success;

            GridState gState = (GridState)GetControlValue("calcGrid");

            gState.ClearData();
            DataTable data;
            rc = LoadGrid(out data);
            if (rc.IsSuccess)
            {
                rc = gState.AddData(data);
            }
            return rc;
        }
        #endregion
	}
}
