/*
 * Defines string key names for roadway view preferences as compile-time constants. The keys are
 * grouped by record kind: work orders, inspections, service requests, use permits, and several CDR
 * record kinds. The class holds no state and no methods, so there is no call order to follow. Each
 * value is its constant's name with the "pref_" prefix removed, and no two constants share a
 * value.
 */
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Every member is a const, so C# copies each value into any code that uses it at compile time.
    /// If you change a string here, rebuild that dependent code, or it keeps the old text.
    /// </summary>
    public class RWPreferences
    {
        /// <summary>
        /// The four TypesToView keys in this block cover the non-CDR kinds. The CDR kinds have
        /// their own TypesToView keys inside their groups below.
        /// </summary>
        public const string pref_WorkOrderTypesToView = "WorkOrderTypesToView";
        public const string pref_InspectionTypesToView = "InspectionTypesToView";
        public const string pref_ServiceRequestTypesToView = "ServiceRequestTypesToView";
        public const string pref_UsePermitTypesToView = "UsePermitTypesToView";
        /// <summary>
        /// This general unit key is separate from the bottom-ruler unit key on the next line, so
        /// the two can hold different units.
        /// </summary>
        public const string pref_UnitOfMeasure = "UnitOfMeasure";
        public const string pref_BottomRulerUOM = "BottomRulerUOM";
        /// <summary>
        /// ZoomPercent, ViewGroupKey and ROWPKey sit here with the general keys, not in any
        /// record-kind group.
        /// </summary>
        public const string pref_ZoomPercent = "ZoomPercent";
        public const string pref_ViewGroupKey = "ViewGroupKey";
        public const string pref_ROWPKey = "ROWPKey";

        // Work Orders
        public const string pref_ShowIncompleteWorkOrders = "ShowIncompleteWorkOrders";
        public const string pref_ShowCompletedWorkOrders = "ShowCompletedWorkOrders";
        public const string pref_ShowLimitedByActivity = "ShowLimitedByActivity";
        public const string pref_ShowAttachedWorkOrders = "ShowAttachedWorkOrders";
        /// <summary>
        /// The roadway map and schematic keys are declared in the Work Orders group, beside the
        /// work-order display flags.
        /// </summary>
        public const string pref_ShowRoadwayMap = "ShowRoadwayMap";
        public const string pref_ShowSchematic = "ShowSchematic";
        public const string pref_ShowMaintSchedules = "ShowMaintSchedules";
        public const string pref_ShowAttachedSchedules = "ShowAttachedSchedules";

        // Inspections
        public const string pref_ShowIncompleteInspection = "ShowIncompleteInspection";
        public const string pref_ShowInspSchedules = "ShowInspSchedules";
        public const string pref_ShowCompletedInspection = "ShowCompletedInspection";
        public const string pref_ShowLimitedByInspectionType = "ShowLimitedByInspectionType";
        public const string pref_ShowAttachInspection = "ShowAttachInspection";
        public const string pref_ShowAttachInspSched = "ShowAttachInspSched";

        // Service Requests
        public const string pref_ShowIncompleteServiceRequests = "ShowIncompleteServiceRequests";
        public const string pref_ShowCompletedServiceRequests = "ShowCompletedServiceRequests";
        public const string pref_ShowAttachedAssetsForServiceRequests = "ShowAttachedAssetsForServiceRequests";
        public const string pref_ShowLimitedByServiceRequestType = "ShowLimitedByServiceRequestType";

        // Use Permits
        public const string pref_ShowIncompleteUsePermits = "ShowIncompleteUsePermits";
        public const string pref_ShowCompletedUsePermits = "ShowCompletedUsePermits";
        public const string pref_ShowAttachedAssetsForUsePermits = "ShowAttachedAssetsForUsePermits";
        public const string pref_ShowLimitedByUsePermitType = "ShowLimitedByUsePermitType";

        // CDR Building Permits
        public const string pref_CDRBldgPermitTypesToView = "CDRBldgPermitTypesToView";
        public const string pref_CDRLicPermitTypesToView = "CDRLicPermitTypesToView";
        public const string pref_CDRBldgShowNotFinalized = "CDRBldgShowNotFinalized";
        public const string pref_CDRBldgShowFinalized = "CDRBldgShowFinalized";
        public const string pref_CDRBldgShowAttachedAssets = "CDRBldgShowAttachedAssets";
        public const string pref_CDRBldgShowLimitedByType = "CDRBldgShowLimitedByType";

        // CDR Licence Permits
        public const string pref_CDRLicShowNotFinalized = "CDRLicShowNotFinalized";
        public const string pref_CDRLicShowFinalized = "CDRLicShowFinalized";
        public const string pref_CDRLicShowAttachedAssets = "CDRLicShowAttachedAssets";
        public const string pref_CDRLicShowLimitedByType = "CDRLicShowLimitedByType";

        // CDR Cases
        public const string pref_CDRCasePermitTypesToView = "CDRCasePermitTypesToView";
        /// <summary>
        /// Cases use NotResolved/Resolved where the other CDR groups use NotFinalized/Finalized.
        /// </summary>
        public const string pref_CDRCaseShowNotResolved = "CDRCaseShowNotResolved";
        public const string pref_CDRCaseShowResolved = "CDRCaseShowResolved";
        public const string pref_CDRCaseShowAttachedAssets = "CDRCaseShowAttachedAssets";
        public const string pref_CDRCaseShowLimitedByType = "CDRCaseShowLimitedByType";

        // CDR Plans
        public const string pref_CDRPlanPermitTypesToView = "CDRPlanPermitTypesToView";
        public const string pref_CDRPlanShowNotFinalized = "CDRPlanShowNotFinalized";
        public const string pref_CDRPlanShowFinalized = "CDRPlanShowFinalized";
        public const string pref_CDRPlanShowAttachedAssets = "CDRPlanShowAttachedAssets";
        public const string pref_CDRPlanShowLimitedByType = "CDRPlanShowLimitedByType";

        // CDR Projects
        public const string pref_CDRProjShowNotFinalized = "CDRProjShowNotFinalized";
        public const string pref_CDRProjShowFinalized = "CDRProjShowFinalized";
        public const string pref_CDRProjShowAttachedAssets = "CDRProjShowAttachedAssets";
        public const string pref_CDRProjShowLimitedByType = "CDRProjShowLimitedByType";
        /// <summary>
        /// In the projects group the TypesToView key comes last, while the other CDR groups declare
        /// it first.
        /// </summary>
        public const string pref_CDRProjPermitTypesToView = "CDRProjPermitTypesToView";
    }
}
