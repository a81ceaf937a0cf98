/*
 * Counts the open items tied to one roadway asset and shows them on a popup page. The work orders,
 * service requests, inspections and CDR applications it counts come from separate Get methods, and
 * each method adds its count to a shared protected counter. The counters are saved into applet
 * state and restored from it, so they can be filled on one request and shown on a later one. When
 * OpenItemsPopupPage.aspx loads, SetupOpenItemsPage builds one positioned label per counter the
 * user is licensed to see. A second flow opens a roadway lookup applet and writes the chosen
 * Roadway.ID back into the control that opened it, using a session key to remember which control
 * that was.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welririx.AssetManagement.Asset;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Services;
using Welririx.UI.Web.Common;
using Welririx.UI.Web.Controls;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.DataTransferObjects;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.CDR.CodeEnforcement;
using Welririx.CDR.BusinessLicense;
using Welririx.CDR.Building;
using Welririx.CDR.Planning;
using Welririx.CDR.Project;
using Welririx.CDR.Use;


namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Base applet for roadway tools. The open-item counters and the roadway lookup popup live
    /// here, and the Get methods are protected so derived applets can call them.
    /// </summary>
    public class RoadwayToolsBaseApplet : VisualApplet
    {
        /// <summary>
        /// Running totals of open items, one per item type. Each Get method adds to its counter and
        /// never resets it, so calling the same method twice for one roadway counts its items
        /// twice. The totals survive between requests only through the State region below.
        /// </summary>
        protected int m_iOpenInsp = 0;
        protected int m_iOpenWO = 0;
        protected int m_iOpenSR = 0;
        protected int m_iOpenUsePermit = 0;
        protected int m_iOpenCDRBuilding = 0;
        protected int m_iOpenCDRLicense = 0;
        protected int m_iOpenCDRCase = 0;
        protected int m_iOpenCDRPlanning = 0;
        protected int m_iOpenCDRProject = 0;

        /// <summary>
        /// Session key that records which control started the roadway lookup. It is prefixed with
        /// the applet instance id, so two instances in one session do not overwrite each other's
        /// source control.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return this.VContext.InstanceId + "_SOURCE";
            }
        }

        /// <summary>
        /// On the popup page the labels are added before the base load runs. The counters must
        /// already have been restored from state by then, or every label shows zero.
        /// </summary>
        protected override Result InitialLoad()
        {
            if (Page.ViewPage == "OpenItemsPopupPage.aspx")
            {
                SetupOpenItemsPage();
            }
            return base.InitialLoad();
        }

        #region State

        /// <summary>
        /// Save state of form
        /// </summary>
        protected override void SaveStateSettings()
        {
            // The key strings here must match the ones in RetrieveStateSettings and
            // CleanUpStateSettings exactly. Renaming one in only one place would silently restore
            // that counter as the default int.
            SaveStateValue("m_iOpenInsp", this.m_iOpenInsp);
            SaveStateValue("m_iOpenWO", this.m_iOpenWO);
            SaveStateValue("m_iOpenSR", this.m_iOpenSR);
            SaveStateValue("m_iOpenUsePermit", this.m_iOpenUsePermit);
            SaveStateValue("m_iOpenCDRBuilding", this.m_iOpenCDRBuilding);
            SaveStateValue("m_iOpenCDRLicense", this.m_iOpenCDRLicense);
            SaveStateValue("m_iOpenCDRCase", this.m_iOpenCDRCase);
            SaveStateValue("m_iOpenCDRPlanning", this.m_iOpenCDRPlanning);
            SaveStateValue("m_iOpenCDRProject", this.m_iOpenCDRProject);

            base.SaveStateSettings();
        }

        /// <summary>
        /// Restore state
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            // The base state is restored first, and its Result is returned unchanged. Reading the
            // counters cannot add a failure.
            Result r = base.RetrieveStateSettings();

            this.m_iOpenInsp = GetStateValue<int>("m_iOpenInsp");
            this.m_iOpenWO = GetStateValue<int>("m_iOpenWO");
            this.m_iOpenSR = GetStateValue<int>("m_iOpenSR");
            this.m_iOpenUsePermit = GetStateValue<int>("m_iOpenUsePermit");
            this.m_iOpenCDRBuilding = GetStateValue<int>("m_iOpenCDRBuilding");
            this.m_iOpenCDRLicense = GetStateValue<int>("m_iOpenCDRLicense");
            this.m_iOpenCDRCase = GetStateValue<int>("m_iOpenCDRCase");
            this.m_iOpenCDRPlanning = GetStateValue<int>("m_iOpenCDRPlanning");
            this.m_iOpenCDRProject = GetStateValue<int>("m_iOpenCDRProject");

            return r;
        }

        protected override void CleanUpStateSettings()
        {
            // Clears the same nine keys that SaveStateSettings writes, so a new use of the applet
            // starts every counter from its default.
            base.CleanUpStateSettings();

            this.ClearStateValue("m_iOpenInsp");
            this.ClearStateValue("m_iOpenWO");
            this.ClearStateValue("m_iOpenSR");
            this.ClearStateValue("m_iOpenUsePermit");
            this.ClearStateValue("m_iOpenCDRBuilding");
            this.ClearStateValue("m_iOpenCDRLicense");
            this.ClearStateValue("m_iOpenCDRCase");
            this.ClearStateValue("m_iOpenCDRPlanning");
            this.ClearStateValue("m_iOpenCDRProject");
        }

        #endregion

        /// <summary>
        /// Builds the popup text from the counters. It uses the current values as they are and does
        /// not run any query itself.
        /// </summary>
        protected void SetupOpenItemsPage()
        {
            // Vertical offset in pixels for the next label. AddLabel moves it down by 20 after
            // each label it places.
            int Top = 10;
            string sText = "";
            IRoadway oRoad = this.NewComponent<IRoadway>();
            GroupBox gp = this.FindControl<GroupBox>("OpenItems");


            // Each count except inspections is shown only when the matching server license was
            // purchased. This check is HasPurchasedServerLicense, while the Get methods check
            // HasLicense, so the two tests can differ for the same user.
            if (CurrentUser.HasPurchasedServerLicense("Work Management"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenWorkOrders", oRoad, new string[] { this.m_iOpenWO.ToString() });
                AddLabel("WOCount", sText, ref Top, gp);
            }
            if (CurrentUser.HasPurchasedServerLicense("Customer Service"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenServiceRequests", oRoad, new string[] { this.m_iOpenSR.ToString() });
                AddLabel("SRCount", sText, ref Top, gp);
            }
            // Inspections are shown without any license check, so this label always appears, even
            // when the count is zero.
            sText = ServerApplication.Strings.LoadLocalString("Tools_OpenInspections", oRoad, new string[] { this.m_iOpenInsp.ToString() });
            AddLabel("InspCount", sText, ref Top, gp);
            if (CurrentUser.HasPurchasedServerLicense("CDR Planning"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenCDRPlanning", oRoad, new string[] { this.m_iOpenCDRPlanning.ToString() });
                AddLabel("PlanCount", sText, ref Top, gp);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Project"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenCDRProject", oRoad, new string[] { this.m_iOpenCDRProject.ToString() });
                AddLabel("ProjCount", sText, ref Top, gp);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Building Permits"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenCDRBuilding", oRoad, new string[] { this.m_iOpenCDRBuilding.ToString() });
                AddLabel("BldgCount", sText, ref Top, gp);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Use"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenCDRUse", oRoad, new string[] { this.m_iOpenUsePermit.ToString() });
                AddLabel("UseCount", sText, ref Top, gp);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Code Enforcement"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenCDRCase", oRoad, new string[] { this.m_iOpenCDRCase.ToString() });
                AddLabel("CaseCount", sText, ref Top, gp);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Licensing"))
            {
                sText = ServerApplication.Strings.LoadLocalString("Tools_OpenCDRLicense", oRoad, new string[] { this.m_iOpenCDRLicense.ToString() });
                AddLabel("LicCount", sText, ref Top, gp);
            }

            // Adds a 10px gap before the closing line. Example with every license present: nine
            // labels sit at 10, 30, ..., 170. Top is then 190, and the gap puts the Affected label
            // at 200.
            Top = Top + 10;
            // This localized string is loaded without arguments, unlike the count strings above,
            // which get their counter formatted into the text.
            sText = ServerApplication.Strings.LoadLocalString("Tools_AffectedByOperation", oRoad);
            AddLabel("Affected", sText, ref Top, gp);

        }

        /// <summary>
        /// Adds one fixed-width label with absolute position to the group box, 20px from its left
        /// edge and at the current top. The top is passed by ref so that calls made one after
        /// another stack the labels without overlapping.
        /// </summary>
        protected void AddLabel(string labelid, string Description, ref int top, GroupBox groupBox)
        {
            Welririx.UI.Web.Controls.Label Label = new Welririx.UI.Web.Controls.Label();
            Label.Text = Description;
            Label.ID = labelid;
            Label.Width = 200;
            // Turned off so that each entry stays on a single line.
            Label.AllowInternalLineBreak = false;
            Label.Style.Add("POSITION", "absolute");
            Label.Style.Add("LEFT", "20px");
            Label.Style.Add("TOP", top.ToString() + "px");
            groupBox.Controls.Add(Label);

            // Moves down 20px for the next label. The 20 matches the spacing used to place the
            // labels in SetupOpenItemsPage.
            top = top + 20;
        }
        /// <summary>
        /// Adds to m_iOpenWO the work orders whose asset is this roadway and whose IsCompleted flag
        /// is N. Without the Work Management license it does nothing and returns Success.
        /// </summary>
        protected Result GetOpenWorkOrders(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("Work Management"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.IsCompleted", ComparisonOperator.EqualTo, "N"));

                // The collection is created by its full type name and cast to the interface, so a
                // failed cast throws here and does not come back as a Result.
                WorkManagement.IWorkOrderCollection coll = (WorkManagement.IWorkOrderCollection)this.NewComponent("Welririx.WorkManagement.WorkOrderCollection");

                // The load's Result is merged into r. The count below is taken from whatever the
                // collection holds after the load.
                r += coll.Load(pDBOper);

                this.m_iOpenWO = this.m_iOpenWO + coll.Count;
            }
            return r;
        }
        /// <summary>
        /// Counts the roadway's service inspections that have no completion time. It reads the
        /// roadway's ServiceInspections in memory without a query, so the caller must pass a loaded
        /// roadway. It always returns Success.
        /// </summary>
        protected Result GetOpenInspections(IRoadway oRoad)

        {
            Result r = Result.Success;
            foreach (var insp in oRoad.ServiceInspections)

            {
                // A completion time equal to the framework's default DateTime marks an inspection
                // that is still open.
                if (insp.CompletedDateTime == NullDefault.DateTimeDefault)

                {
                    this.m_iOpenInsp = this.m_iOpenInsp + 1;
                }

            }

            return r;

        }

        /// <summary>
        /// Adds to m_iOpenSR the service requests on this roadway whose IsResolved flag is N. It
        /// has the same shape as GetOpenWorkOrders, but for the Customer Service license.
        /// </summary>
        protected Result GetOpenServiceRequests(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("Customer Service"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsResolved = N)

                pDBOper.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.IsResolved", ComparisonOperator.EqualTo, "N"));

                CRM.IServiceRequestCollection coll = (CRM.IServiceRequestCollection)this.NewComponent("Welririx.CRM.ServiceRequestCollection");

                r += coll.Load(pDBOper);
                this.m_iOpenSR = this.m_iOpenSR + coll.Count;
            }
            return r;
        }

        /// <summary>
        /// Use permits are counted in two passes. First come open use applications whose own asset
        /// is this roadway. Then come open applications that name the roadway as an associated
        /// property that is not a linked location. Both amounts are added to m_iOpenUsePermit.
        /// </summary>
        protected Result GetOpenCDRUse(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("CDR Use"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Use", "UseApplication.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Use", "UseApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                IUseApplicationCollection openApps = this.NewComponent<IUseApplicationCollection>();
                // The use collections are loaded with the extra true argument. The other
                // direct-application loads in this applet pass only the filter.
                r += openApps.Load(pDBOper, true);

                this.m_iOpenUsePermit = this.m_iOpenUsePermit + openApps.Count;

                //Account for other affected uses
                pDBOper = new DBOperativeCollection();

                //By (isLinkedLocation = N) AND By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Use", "AssociatedProperty.isLinkedLocation", ComparisonOperator.EqualTo, "N"));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Use", "AssociatedProperty.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Use", "AssociatedProperty.UseApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                CDR.Use.IAssociatedPropertyCollection assocProps = this.NewComponent<CDR.Use.IAssociatedPropertyCollection>();
                r += assocProps.Load(pDBOper, true);


                // One application can have several associated property rows on the same roadway,
                // so the parent keys are made distinct before counting. Example: rows pointing to
                // applications 7, 7 and 9 add 2, not 3.
                List<Int32> iLookupPermits = new List<Int32>();
                foreach (CDR.Use.IAssociatedProperty hLocation in assocProps)
                {
                    if (!iLookupPermits.Contains(hLocation.UseApplication.UseApplicationKey))
                    {
                        iLookupPermits.Add(hLocation.UseApplication.UseApplicationKey);
                    }
                }

                // Only the distinct keys from the associated property query are added here. The
                // direct-application count was already added above.
                this.m_iOpenUsePermit = this.m_iOpenUsePermit + iLookupPermits.Count;
            }
            return r;
        }

        /// <summary>
        /// Same two-pass count as GetOpenCDRUse, but for building applications and the CDR Building
        /// Permits license. The result goes to m_iOpenCDRBuilding.
        /// </summary>
        protected Result GetOpenCDRBuilding(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("CDR Building Permits"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                IBuildingApplicationCollection openApps = this.NewComponent<IBuildingApplicationCollection>();
                r += openApps.Load(pDBOper);

                this.m_iOpenCDRBuilding = this.m_iOpenCDRBuilding + openApps.Count;

                //Account for other affected buildings
                pDBOper = new DBOperativeCollection();

                //By (isLinkedLocation = N) AND By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Building", "AssociatedProperty.isLinkedLocation", ComparisonOperator.EqualTo, "N"));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Building", "AssociatedProperty.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Building", "AssociatedProperty.BuildingApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                CDR.Building.IAssociatedPropertyCollection assocProps = this.NewComponent<CDR.Building.IAssociatedPropertyCollection>();
                r += assocProps.Load(pDBOper, true);


                // Parent building applications are made distinct by BuildingApplicationKey, so
                // several property rows for one application count once.
                List<Int32> iLookupPermits = new List<Int32>();
                foreach (CDR.Building.IAssociatedProperty hLocation in assocProps)
                {
                    if (!iLookupPermits.Contains(hLocation.BuildingApplication.BuildingApplicationKey))
                    {
                        iLookupPermits.Add(hLocation.BuildingApplication.BuildingApplicationKey);
                    }
                }

                this.m_iOpenCDRBuilding = this.m_iOpenCDRBuilding + iLookupPermits.Count;
            }

            return r;
        }

        /// <summary>
        /// Same two-pass count for license applications under the CDR Licensing license, added to
        /// m_iOpenCDRLicense.
        /// </summary>
        protected Result GetOpenCDRLicense(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("CDR Licensing"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                ILicenseApplicationCollection openApps = this.NewComponent<ILicenseApplicationCollection>();
                r += openApps.Load(pDBOper);

                this.m_iOpenCDRLicense = this.m_iOpenCDRLicense + openApps.Count;


                //Account for other affected businesses
                pDBOper = new DBOperativeCollection();

                //By (isLinkedLocation = N) AND By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "AssociatedProperty.isLinkedLocation", ComparisonOperator.EqualTo, "N"));
                pDBOper.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "AssociatedProperty.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "AssociatedProperty.LicenseApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                CDR.BusinessLicense.IAssociatedPropertyCollection assocProps = this.NewComponent<CDR.BusinessLicense.IAssociatedPropertyCollection>();
                r += assocProps.Load(pDBOper, true);


                List<Int32> iLookupPermits = new List<Int32>();
                foreach (CDR.BusinessLicense.IAssociatedProperty hLocation in assocProps)
                {
                    // The distinct value here is the parent's LicenseKey. The other CDR methods
                    // use the key of the application itself.
                    if (!iLookupPermits.Contains(hLocation.LicenseApplication.LicenseKey))
                    {
                        iLookupPermits.Add(hLocation.LicenseApplication.LicenseKey);
                    }
                }

                this.m_iOpenCDRLicense = this.m_iOpenCDRLicense + iLookupPermits.Count;
            }

            return r;
        }

        /// <summary>
        /// Same two-pass count for code enforcement cases under the CDR Code Enforcement license.
        /// Associated property rows are grouped by their parent Case, and the total is added to
        /// m_iOpenCDRCase.
        /// </summary>
        protected Result GetOpenCDRCase(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("CDR Code Enforcement"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                ICaseCollection openApps = this.NewComponent<ICaseCollection>();
                r += openApps.Load(pDBOper);

                this.m_iOpenCDRCase = this.m_iOpenCDRCase + openApps.Count;


                //Account for other affected cases
                pDBOper = new DBOperativeCollection();

                //By (isLinkedLocation = N) AND By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "AssociatedProperty.isLinkedLocation", ComparisonOperator.EqualTo, "N"));
                pDBOper.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "AssociatedProperty.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "AssociatedProperty.Case.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                CDR.CodeEnforcement.IAssociatedPropertyCollection assocProps = this.NewComponent<CDR.CodeEnforcement.IAssociatedPropertyCollection>();
                r += assocProps.Load(pDBOper, true);


                List<Int32> iLookupPermits = new List<Int32>();
                foreach (CDR.CodeEnforcement.IAssociatedProperty hLocation in assocProps)
                {
                    if (!iLookupPermits.Contains(hLocation.Case.CaseKey))
                    {
                        iLookupPermits.Add(hLocation.Case.CaseKey);
                    }
                }

                this.m_iOpenCDRCase = this.m_iOpenCDRCase + iLookupPermits.Count;
            }

            return r;
        }
        /// <summary>
        /// Same two-pass count for planning applications under the CDR Planning license. Rows are
        /// made distinct by PlanningApplicationKey, and the total is added to m_iOpenCDRPlanning.
        /// </summary>
        protected Result GetOpenCDRPlanning(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("CDR Planning"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Planning", "PlanningApplication.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Planning", "PlanningApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                IPlanningApplicationCollection openApps = this.NewComponent<IPlanningApplicationCollection>();
                r += openApps.Load(pDBOper);

                this.m_iOpenCDRPlanning = this.m_iOpenCDRPlanning + openApps.Count;


                //Account for other affected planning apps
                pDBOper = new DBOperativeCollection();

                //By (isLinkedLocation = N) AND By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Planning", "AssociatedProperty.isLinkedLocation", ComparisonOperator.EqualTo, "N"));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Planning", "AssociatedProperty.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Planning", "AssociatedProperty.PlanningApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                CDR.Planning.IAssociatedPropertyCollection assocProps = this.NewComponent<CDR.Planning.IAssociatedPropertyCollection>();
                r += assocProps.Load(pDBOper, true);


                List<Int32> iLookupPermits = new List<Int32>();
                foreach (CDR.Planning.IAssociatedProperty hLocation in assocProps)
                {
                    if (!iLookupPermits.Contains(hLocation.PlanningApplication.PlanningApplicationKey))
                    {
                        iLookupPermits.Add(hLocation.PlanningApplication.PlanningApplicationKey);
                    }
                }

                this.m_iOpenCDRPlanning = this.m_iOpenCDRPlanning + iLookupPermits.Count;
            }

            return r;
        }
        /// <summary>
        /// Same two-pass count for project applications under the CDR Project license. Rows are
        /// made distinct by ProjectApplicationKey, and the total is added to m_iOpenCDRProject.
        /// </summary>
        protected Result GetOpenCDRProject(int RoadwayKey)
        {
            Result r = Result.Success;

            if (CurrentUser.HasLicense("CDR Project"))
            {
                DBOperativeCollection pDBOper = new DBOperativeCollection();

                //By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Project", "ProjectApplication.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Project", "ProjectApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                IProjectApplicationCollection openApps = this.NewComponent<IProjectApplicationCollection>();
                r += openApps.Load(pDBOper);

                this.m_iOpenCDRProject = this.m_iOpenCDRProject + openApps.Count;


                //Account for other affected projects
                pDBOper = new DBOperativeCollection();

                //By (isLinkedLocation = N) AND By (AssetKey) AND By (IsCompleted = N)
                pDBOper.Add(new IDOperativeByCommonID("CDR.Project", "AssociatedProperty.isLinkedLocation", ComparisonOperator.EqualTo, "N"));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Project", "AssociatedProperty.Asset.AssetKey", ComparisonOperator.EqualTo, RoadwayKey));
                pDBOper.Add(new IDOperativeByCommonID("CDR.Project", "AssociatedProperty.ProjectApplication.ProcessState.IsCompletedProcessState", ComparisonOperator.EqualTo, "N"));

                CDR.Project.IAssociatedPropertyCollection assocProps = this.NewComponent<CDR.Project.IAssociatedPropertyCollection>();
                r += assocProps.Load(pDBOper, true);


                List<Int32> iLookupPermits = new List<Int32>();
                foreach (CDR.Project.IAssociatedProperty hLocation in assocProps)
                {
                    if (!iLookupPermits.Contains(hLocation.ProjectApplication.ProjectApplicationKey))
                    {
                        iLookupPermits.Add(hLocation.ProjectApplication.ProjectApplicationKey);
                    }
                }

                this.m_iOpenCDRProject = this.m_iOpenCDRProject + iLookupPermits.Count;
            }

            return r;
        }

        /// <summary>
        /// Opens the roadway lookup for the control that raised the event. RoadwayPopupClosed
        /// completes the flow when the lookup returns.
        /// </summary>
        public Result RoadwayPopup()
        {
            //Store source control to send data back to once Street has been selected.
            Result r = Result.Success;

            // The source control id is stored before the child applet opens. This request ends
            // here, and only the session carries the id forward to the callback.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            DBOperativeCollection pOpers = new DBOperativeCollection();

            // Text already typed in the source control narrows the lookup to asset IDs that begin
            // with it. An empty or blank value adds no filter, so every roadway asset is offered.
            string sAssetID = base.GetControlValue<string>(VContext.SourceID);
            if (!String.IsNullOrWhiteSpace(sAssetID))
            {
                pOpers.Add(new IDOperativeByCommonID("AssetManagement", "Asset.ID", ComparisonOperator.InBeginsWith, sAssetID));
            }

            // The lookup is limited to the roadway asset type and uses the linear asset lookup
            // control. It calls back to RoadwayPopupClosed when it closes.
            r = CallChildApplet("Welririx.AssetManagement.AssetControlLookupApplet",
                                new EventDelegate(RoadwayPopupClosed),
                                pOpers,
                                (int)AssetTypes.ROADWAY,
                                this.PagePath + "/../../AssetManagement/AssetManagementApplet/AssetControl/AssetControlLookup_Linear.ascx",
                                "Roadway");

            return r;

        }

        /// <summary>
        /// Writes the chosen roadway ID into the control recorded in session. If that key is
        /// missing, it changes nothing and returns Success.
        /// </summary>
        public Result RoadwayPopupClosed(params object[] obj)
        {
            Result r = Result.Success;

            if (VContext.Session[this.SessionPopupSource] != null)
            {
                string sSource = (string)VContext.Session[this.SessionPopupSource];
                // The key is removed at once, so a later close cannot write into a control from an
                // older lookup.
                VContext.Session.Remove(this.SessionPopupSource);

                if (obj.Length > 0)
                {
                    // The first argument is expected to be the lookup's GridState with at least
                    // one selected row. Only the first selected row is used.
                    GridState g = (GridState)obj[0];
                    // The Roadway.ID cell may be absent from the row. In that case the source
                    // control keeps its current value.
                    if (g.SelectedRows[0].Cells["Roadway.ID"] != null)
                    {
                        r += this.SetControlValueContaining(sSource, g.SelectedRows[0].Cells["Roadway.ID"].Value);
                    }
                }
            }
            return r;
        }
    }

}
