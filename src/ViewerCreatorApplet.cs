/*
 * Drives a roadway-specific linear asset viewer applet. The overrides supply the control ids,
 * asset moniker and user control path that the base applet works from. InitView loads a roadway by
 * key, settles the from/to distances, saves the roadway key, view width and view date into state,
 * and swaps the viewer control into its container. InitializeViewer later reads that roadway key
 * back from state, so InitView must have stored it first. Row building can narrow the feature
 * definitions to a view group named in a user preference, and IsFeatureInGroup decides both
 * membership and row order. Asset type rows come out as one row per asset type plus one per
 * distinct unit type found on the roadway, each with its own context menu.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Prefs;
using Welririx.Core.ServerApplication;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;

using Welririx.AssetManagement;

using Welririx.CDR;

namespace Welririx.AssetManagement.Roadway {
  public partial class ViewerCreatorApplet : LinearAssetViewerApplet {
    /// <summary>
    /// These overrides give the base viewer applet its identifiers; the container id is also passed
    /// to SwapView in InitView together with PageUrl.
    /// </summary>
    protected override string GetViewerControlId() => "RoadwayViewer1";
    protected override string GetAssetMoniker() => "Welririx.AssetManagement.Roadway.Roadway";
    protected override string GetContainerControlId() => "RoadwayViewerContainer";
    // Default viewer UI
    protected const string m_constDefaultPage = "/RoadwayViewerControl.ascx";
    /// <summary>
    /// Joins the base PagePath with the default control page; for example a PagePath of "/Roadway"
    /// gives "/Roadway/RoadwayViewerControl.ascx".
    /// </summary>
    protected override string PageUrl => PagePath + m_constDefaultPage;

    // Roadway Viewer Icons
    protected const string IMG_ASSET = "Roadway/Assets.gif";
    /// <summary>
    /// Icon paths for each kind of feature row all sit under the Roadway image folder, and the
    /// later entries carry a 15x13 prefix in the file name.
    /// </summary>
    protected const string IMG_ATTRIBUTE = "Roadway/Attribute.gif";
    protected const string IMG_ELEMENT = "Roadway/Elements.gif";
    protected const string IMG_LANE = "Roadway/Lanes.gif";
    protected const string IMG_MARKING = "Roadway/Markings.gif";
    protected const string IMG_DISTMARK = "Roadway/DistanceMarkers.gif";
    protected const string IMG_WORKORDER = "Roadway/WorkOrders.gif";
    protected const string IMG_INSPECTION = "Roadway/15x13_Inspections.gif";
    protected const string IMG_SERVICEREQUEST = "Roadway/15x13_LinkedRequest.gif";
    protected const string IMG_USEPERMIT = "Roadway/15x13_UsePermits.gif";
    protected const string IMG_ROADWAYINFO = "Roadway/15x13_Information.gif";
    protected const string IMG_CDRBLDG = "Roadway/15x13_Application.gif";
    protected const string IMG_CDRLIC = "Roadway/15x13_Licenses.gif";
    protected const string IMG_CDRCASE = "Roadway/15x13_Cases.gif";
    protected const string IMG_CDRPLAN = "Roadway/15x13_PlanningApplication.gif";
    protected const string IMG_CDRPROJ = "Roadway/15x13_Project.gif";

    // Initialization and Viewer logic
    protected override Result SetDefaultValues() {
      // Starts as Success and takes the base result; if the base throws, the error box is shown
      // and Success is returned instead of a failure.
      var result = Result.Success;
      try {
        result = base.SetDefaultValues();
        // The list is cleared only after the base defaults are applied, and the null-conditional
        // call does nothing when CompList has not been created.
        CompList?.Clear();
      } catch (Exception ex) {
        base.OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// The distances are in feet along the roadway, and an endpt of 0 means "to the end of the
    /// roadway"; oKey is the roadway asset key that later row building reads back from state.
    /// </summary>
    public Result InitView(int oKey, double startpt, double endpt, int viewWidth, DateTime ViewDate) {
      var result = Result.Success;
      try {
        // If NewComponent returns null, nothing is loaded or saved and the method returns Success.
        IRoadway RWAsset = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
        if (RWAsset != null) {
          RWAsset.AssetKey = oKey;
          result += RWAsset.LoadByKey();

          // State is saved and the view swapped only when the roadway load succeeded and found a
          // record; otherwise no RoadwayKey is stored for the row builders to read.
          if (result.IsSuccess && !result.IsNoDataFound) {
            // Worked case: a roadway 5280 feet long that starts at distance 100 gives an endpt of
            // 5380; startpt gets no default here.
            if (endpt == 0) endpt = RWAsset.RoadwayLengthInFeet + RWAsset.StartDistanceFeet;
            // Both distances are passed by ref for adjustment against the loaded roadway, but the
            // adjusted values are not saved to state in this method.
            GetFromAndToFeet(ref startpt, ref endpt, RWAsset);
        
            // The row builders read "RoadwayKey" back with an int cast, so it has to be stored as
            // an int under exactly this key.
            SaveStateValue("RoadwayKey", oKey);
            SaveStateValue("ViewWidth", viewWidth);
            SaveStateValue("ViewDate", ViewDate);
        
            // The swap comes last, after all three state values are in place, and its result is
            // added to the load result.
            result += SwapView(GetContainerControlId(), PageUrl);
          }
        }
      } catch (Exception ex) {
        // Exceptions are shown in an error box rather than rethrown, so the caller gets whatever
        // result had been gathered up to that point.
        base.OpenErrorBox(ex);
      }
      return result;
    }

    // The Roadway viewer should only show Features that are in the Viewgroup.
    // This logic checks if the Feature is in the viewgroup.  It is only invoked if a viewgroup exists
    // and is set in the Welririx8/Roadway ViewGroupKey preference.  If the ViewGroup is not 
    // specified it will show all the Linear Asset's features.
    protected bool IsFeatureInGroup(IGroupFeatureCollection gFeats, IComponent Feature, out int featOrder) {
      // If the moniker suffix matches no case below, featType stays null and featKey stays -1, so
      // a match is found only if a group feature carries those same values.
      string featType = null;
      int featKey = -1;
      bool blnFound;

      // Group features must be of type "ASSET", "ATTRIBUTE", "ELEMENT", "LANE", "MARKING" or "DISTMARK".
      // The feature type is taken from the last part of the moniker.  Definitions carry their own key,
      // placed features get the key from their definition.
      //
      // Monikers - ASSET : AssetType, RoadwayAsset, ATTRIBUTE : AttributeType, RWAttribute,
      //						ELEMENT : ElementType, Element, LANE : LaneType, Lane,
      //						MARKING : MarkingType, Marking, DISTMARK : DistanceMarkerType, AttachedDistanceMarker
      string ftype = Feature.MonikerName.Substring(Feature.MonikerName.LastIndexOf(".") + 1);
      // The suffix is the text after the last dot, e.g. "Welririx.AssetManagement.Roadway.Lane"
      // gives "Lane"; a name with no dot is used whole because LastIndexOf returns -1.
      switch (ftype) {
        case "AssetType": {
            featType = "ASSET";
            featKey = ((IAssetType)Feature).AssetTypeKey;
            break;
          }
        case "RoadwayAsset": {
            featType = "ASSET";
            // A placed roadway asset is matched by the asset type of its associated asset, so it
            // compares against the same group keys as its AssetType definition.
            featKey = ((IRoadwayAsset)Feature).AssociatedAsset.AssetType.AssetType;
            break;
          }
        case "AttributeType": {
            featType = "ATTRIBUTE";
            featKey = ((IAttributeType)Feature).AttributeTypeKey;
            break;
          }
        case "RWAttribute": {
            featType = "ATTRIBUTE";
            // Placed features follow their definition reference to reach the key; a feature whose
            // definition reference is null would fail here before any group lookup.
            featKey = ((IRWAttribute)Feature).AttributeDefinition.AttributeTypeKey;
            break;
          }
        case "ElementType": {
            featType = "ELEMENT";
            featKey = ((IElementType)Feature).ElementKey;
            break;
          }
        case "Element": {
            featType = "ELEMENT";
            featKey = ((IElement)Feature).ElementDefinition.ElementKey;
            break;
          }
        case "LaneType": {
            featType = "LANE";
            featKey = ((ILaneType)Feature).LaneKey;
            break;
          }
        case "Lane": {
            featType = "LANE";
            featKey = ((ILane)Feature).LaneDefinition.LaneKey;
            break;
          }
        case "MarkingType": {
            featType = "MARKING";
            featKey = ((IMarkingType)Feature).MarkingKey;
            break;
          }
        case "Marking": {
            featType = "MARKING";
            featKey = ((IMarking)Feature).MarkingDefinition.MarkingKey;
            break;
          }
        case "DistanceMarkerType": {
            featType = "DISTMARK";
            featKey = ((IDistanceMarkerType)Feature).DistMarkTypeKey;
            break;
          }
        case "AttachedDistanceMarker": {
            featType = "DISTMARK";
            featKey = ((IAttachedDistanceMarker)Feature).DistanceMarkerType.DistMarkTypeKey;
            break;
          }
      }

      // featOrder is 1 whenever no match is found, so callers should use it only when the method
      // returns true.
      featOrder = 1;
      blnFound = false;
      foreach (IGroupFeature gFeat in gFeats) {
        // The first matching group feature wins; if the group lists the same type and key twice,
        // the later entry's ViewOrder is never used.
        if (blnFound) break;
        if (gFeat.FeatureType == featType && gFeat.FeatureTypeKey == featKey) {
          blnFound = true;
          featOrder = gFeat.ViewOrder;
        }
      }
      return blnFound;
    }

    /// <summary>
    /// Rows, data and properties are added in that order and their results are combined; the
    /// as-cast yields null for any viewer that is not a RoadwayViewer, and that null is what the
    /// helpers receive.
    /// </summary>
    protected override Result InitializeViewer(LinearAssetViewer viewer) {
      var result = Result.Success;
      int oKey = (int)GetStateValue("RoadwayKey");

      RoadwayViewer RWviewer = viewer as RoadwayViewer;

      result += AddViewerRows(RWviewer);
      result += AddViewerData(RWviewer);
      result += AddViewerProperties(RWviewer);

      return result;
    }

    private Result AddViewerRows(RoadwayViewer RWviewer) {
      var result = Result.Success;
      int oKey = (int)GetStateValue("RoadwayKey");

      int viewGroup = -1;
      IGroupFeatureCollection grpFeats = null;

      // Get the viewgroup for the Feature viewing. The viewgroup is stored in the preference Welririx8/Roadway/ViewGroupKey
      UserPreferences UP = CurrentUser.Preferences;
      // With no preference, viewGroup stays -1 and grpFeats stays null; AddViewerAssetTypeRows
      // treats -1 as "show everything" and never touches grpFeats in that case.
      object pref = UP.Get("Welririx8", "Roadway", "ViewGroupKey");
      if (pref != null) {
        // The stored preference is cast straight to int, so it must have been saved as an integer
        // group key.
        viewGroup = (int)pref;
        // get the features in the viewgroup
        grpFeats = (IGroupFeatureCollection)NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
        grpFeats.GroupKey = viewGroup;
        grpFeats.Load();
      }


      IRoadway RWAsset = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
      RWAsset.AssetKey = oKey;
      // The roadway is loaded again from the state key, independently of the load in InitView, and
      // the rows are built only when that load succeeds and finds a record.
      result += RWAsset.LoadByKey();
      if (result.IsSuccess && !result.IsNoDataFound) {
        IRoadwayType RWType = RWAsset.RoadwayDefinition;
        // The roadway type is loaded once here and shared by every row builder, which filter their
        // definitions by its key.
        RWType.Load();

        result += AddViewerAssetTypeRows(RWviewer, grpFeats, RWType, viewGroup);
        result += AddViewerAttributeRows(RWviewer, grpFeats, RWType, viewGroup);
        result += AddViewerElementRows(RWviewer, grpFeats, RWType, viewGroup);
        result += AddViewerLaneRows(RWviewer, grpFeats, RWType, viewGroup);
        result += AddViewerMarkingRows(RWviewer, grpFeats, RWType, viewGroup);
        result += AddViewerDistanceMarkerRows(RWviewer, grpFeats, RWType, viewGroup);
        // Builders for separately licensed modules run only when the current user holds the
        // matching server license; the others always run.
        if (CurrentUser.HasPurchasedServerLicense("Work Management")) result += AddViewerWorkOrderRows(RWviewer, grpFeats, RWType, viewGroup);
        result += AddViewerInspectionRows(RWviewer, grpFeats, RWType, viewGroup);
        if (CurrentUser.HasPurchasedServerLicense("Customer Service")) result += AddViewerServiceRequestRows(RWviewer, grpFeats, RWType, viewGroup);
        if (CurrentUser.HasPurchasedServerLicense("CDR Use")) result += AddViewerUsePermitRows(RWviewer, grpFeats, RWType, viewGroup);
        if (CurrentUser.HasPurchasedServerLicense("CDR Building Permits")) result += AddViewerCDRBldgRows(RWviewer, grpFeats, RWType, viewGroup);
        if (CurrentUser.HasPurchasedServerLicense("CDR Licensing")) result += AddViewerCDRLicRows(RWviewer, grpFeats, RWType, viewGroup);
        if (CurrentUser.HasPurchasedServerLicense("CDR Code Enforcement")) result += AddViewerCDRCaseRows(RWviewer, grpFeats, RWType, viewGroup);
        if (CurrentUser.HasPurchasedServerLicense("CDR Planning")) result += AddViewerCDRPlanRows(RWviewer, grpFeats, RWType, viewGroup);
        if (CurrentUser.HasPurchasedServerLicense("CDR Project")) result += AddViewerCDRProjRows(RWviewer, grpFeats, RWType, viewGroup);
        result += AddViewerRoadwayInformationRows(RWviewer, grpFeats, RWType, viewGroup);
      }
      return result;
    }

    private Result AddViewerAssetTypeRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int viewGroup) {
      var result = Result.Success;
      int oKey = (int)GetStateValue("RoadwayKey");

      // This roadway component is never loaded; it serves only as the context for the localized
      // CDR and reference point labels.
      IRoadway RWAsset = NewComponent<IRoadway>();

      IAssetTypeCollection assetTypes = (IAssetTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
      assetTypes.RoadwayType = rwType.RoadwayTypeKey;
      // Only asset types defined for this roadway's type are listed; if the load fails, the
      // failure is kept in result and the loop runs over whatever the collection holds.
      result += assetTypes.Load();

      // viewIndex receives the group's view order, while viewOrder counts up for each row added
      // when there is no group; e.g. two asset types, the first with unit types A and B, give
      // orders 0, 1, 2 and then 3.
      int viewIndex = 0;
      int viewOrder = 0;

      // Menu Message IDs
      string setDefn = "SetAssetDefn";
      string createOrder = "CreateOrder";
      string deleteFeature = "DeleteFeature";
      string addFeature = "AddFeature";
      string editFeature = "EditFeature";
      string createUse = "CreateUse";
      string CreateServiceRequest = "CreateServiceRequest";
      string CreateAssetInspection = "CreateAssetInspection";
      string DisplayHistory = "DisplayHistory";
      string createBldgApp = Strings.LoadLocalString("CreateBuildingApp", RWAsset);
      string createLicApp = Strings.LoadLocalString("CreateLicenseApp", RWAsset);
      string createCaseApp = Strings.LoadLocalString("CreateCaseApp", RWAsset);
      string createPlanApp = Strings.LoadLocalString("CreatePlanningApp", RWAsset);
      string createProjApp = Strings.LoadLocalString("CreateProjectApp", RWAsset);
      string setRefPt = Strings.LoadLocalString("SetReferencePoint", RWAsset);

      // Each ref variable holds a resource key on entry and is overwritten with its localized
      // text, which becomes the menu label while the string literal passed to AddMenuCommand stays
      // the command id.
      LoadLocalString(ref createUse, createUse);
      LoadLocalString(ref CreateServiceRequest, CreateServiceRequest);
      LoadLocalString(ref CreateAssetInspection, CreateAssetInspection);
      LoadLocalString(ref setDefn, setDefn);
      LoadLocalString(ref createOrder, createOrder);
      LoadLocalString(ref deleteFeature, deleteFeature);
      LoadLocalString(ref addFeature, addFeature);
      LoadLocalString(ref editFeature, editFeature);
      LoadLocalString(ref DisplayHistory, DisplayHistory);

      foreach (IAssetType assetType in assetTypes) {
        // Short-circuiting means IsFeatureInGroup is never called without a group, so a null
        // grpFeats is safe to pass when viewGroup is -1.
        if (viewGroup == -1 || IsFeatureInGroup(grpFeats, assetType, out viewIndex)) {
          string strSQL = null;
          DataSet pDataSet = null;

          // The query returns the distinct unit types of components of this asset type that are
          // linked to this roadway through RWCOMP, sorted by unit type.
          strSQL = "select distinct UNITTYPE from ASSETMANAGEMENT.COMP where (COMPTYPE = ";
          strSQL = strSQL + assetType.AssetTypeKey.ToString();
          strSQL = strSQL + ") AND (COMPKEY in (select ASSOCKEY from ASSETMANAGEMENT_ROADWAY.RWCOMP where COMPKEY = ";
          strSQL = strSQL + oKey.ToString();
          strSQL = strSQL + ")) order by UNITTYPE";
          Result queryResult = DataServices.ExecSQL(CurrentUser.UserInfo.UsersDefaultProvider, strSQL, null, ref pDataSet);
          result += queryResult;
          // When the query fails, no rows are added for this asset type, but the loop moves on to
          // the next one with the failure kept in result.
          if (queryResult.IsSuccess) {
            // The row id "AssetType.<key>" (e.g. "AssetType.12") is the handle every following
            // menu command attaches to, so the ids must match exactly.
            RWviewer.AddAssetType("AssetType." + assetType.AssetTypeKey,
                  assetType.AssetTypeKey_Reference.Description,
                  FeatureRowType.Normal, (viewGroup != -1 ? viewIndex : viewOrder++), "");
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, setRefPt, "SetReferencePoint", 0, 0);
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, setDefn, "ViewAssetDefinition", 9769, 0);
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, deleteFeature, "DeleteFeature", 9770, 0);
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, false, addFeature, "AddFeature", 9770, 0);
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, editFeature, "EditFeature", 9770, 0);
            // The work order command is offered only when the user has add access for this asset
            // type.
            if (HasWorkOrderAddAccess(assetType.AssetTypeKey)) {
              RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, createOrder, "CreateWorkOrderForAsset", 0, 0);
            }
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, CreateAssetInspection, "CreateInspectionForAsset", 8912, 0);
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, CreateServiceRequest, "CreateServiceRequestForAsset", 1143, 0);
            // Each CDR application command needs both the module license and a template check for
            // its product family to pass.
            if (CurrentUser.HasPurchasedServerLicense("CDR Building Permits") && CDRTemplateShowAsset(CDRProductFamily.Building)) {
              RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, createBldgApp, "CreateBldgApplicationForAsset", 6474, 0);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Licensing") && CDRTemplateShowAsset(CDRProductFamily.License)) {
              RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, createLicApp, "CreateLicApplicationForAsset", 4543, 0);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Code Enforcement") && CDRTemplateShowAsset(CDRProductFamily.Case)) {
              RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, createCaseApp, "CreateCaseApplicationForAsset", 1349, 0);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Planning") && CDRTemplateShowAsset(CDRProductFamily.Planning)) {
              RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, createPlanApp, "CreatePlanApplicationForAsset", 1601, 0);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Project") && CDRTemplateShowAsset(CDRProductFamily.Project)) {
              RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, createProjApp, "CreateProjApplicationForAsset", 3007, 0);
            }
            if (CurrentUser.HasPurchasedServerLicense("CDR Use") && CDRTemplateShowAsset(CDRProductFamily.Use)) {
              RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, true, createUse, "CreateUseApplicationForAsset", 6474, 0);
            }
            RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey, false, DisplayHistory, "DisplayHistory", 0, 0);

            // Unit type rows are added beneath the parent row, one for each distinct value the
            // query returned.
            if (pDataSet.Tables[0].Rows.Count > 0) {
              foreach (DataRow dRow in pDataSet.Tables[0].Rows) {
                object obj = dRow[0];
                // DBNull values and a single space are skipped, so those components appear only
                // under the parent asset type row.
                if (obj != System.DBNull.Value && obj.ToString() != " ") {
                  string strUnitType = obj.ToString();
                  // Unit rows extend the parent id with the unit type, e.g. "AssetType.12.B", and
                  // show a label like "Description: B"; the unit type is also passed as the row's
                  // last argument.
                  RWviewer.AddAssetType("AssetType." + assetType.AssetTypeKey + "." + strUnitType,
                        assetType.AssetTypeKey_Reference.Description + ": " + strUnitType,
                        FeatureRowType.Normal, (viewGroup != -1 ? viewIndex : viewOrder++), strUnitType);
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, setRefPt, "SetReferencePoint", 0, 0);
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, setDefn, "ViewAssetDefinition", 9769, 0);
                  if (HasWorkOrderAddAccess(assetType.AssetTypeKey)) {
                    RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, createOrder, "CreateWorkOrderForAsset", 0, 0);
                  }
                  // The unit row menu repeats the parent's commands, except that the work order
                  // entry comes before DeleteFeature instead of after EditFeature.
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, deleteFeature, "DeleteFeature", 9770, 0);
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, false, addFeature, "AddFeature", 9770, 0);
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, editFeature, "EditFeature", 9770, 0);
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, CreateAssetInspection, "CreateInspectionForAsset", 8912, 0);
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, CreateServiceRequest, "CreateServiceRequestForAsset", 1143, 0);
                  if (CurrentUser.HasPurchasedServerLicense("CDR Building Permits") && CDRTemplateShowAsset(CDRProductFamily.Building)) {
                    RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, createBldgApp, "CreateBldgApplicationForAsset", 6474, 0);
                  }
                  if (CurrentUser.HasPurchasedServerLicense("CDR Licensing") && CDRTemplateShowAsset(CDRProductFamily.License)) {
                    RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, createLicApp, "CreateLicApplicationForAsset", 4543, 0);
                  }
                  if (CurrentUser.HasPurchasedServerLicense("CDR Code Enforcement") && CDRTemplateShowAsset(CDRProductFamily.Case)) {
                    RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, createCaseApp, "CreateCaseApplicationForAsset", 1349, 0);
                  }
                  if (CurrentUser.HasPurchasedServerLicense("CDR Planning") && CDRTemplateShowAsset(CDRProductFamily.Planning)) {
                    RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, createPlanApp, "CreatePlanApplicationForAsset", 1601, 0);
                  }
                  if (CurrentUser.HasPurchasedServerLicense("CDR Project") && CDRTemplateShowAsset(CDRProductFamily.Project)) {
                    RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, createProjApp, "CreateProjApplicationForAsset", 3007, 0);
                  }
                  if (CurrentUser.HasPurchasedServerLicense("CDR Use") && CDRTemplateShowAsset(CDRProductFamily.Use)) {
                    RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, true, createUse, "CreateUseApplicationForAsset", 6474, 0);
                  }
                  RWviewer.AddMenuCommand("AssetType." + assetType.AssetTypeKey + "." + strUnitType, false, DisplayHistory, "DisplayHistory", 0, 0);
                }
              }
            }
          }
        }
      }
      // Returns the combined results of the asset type load and every unit type query, so one
      // failed query marks the whole call as failed even though rows for other types were still
      // added.
      return result;
    }
  }
}
