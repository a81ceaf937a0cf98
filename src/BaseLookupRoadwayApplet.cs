/*
 * Runs a roadway search page: it fills the search dropdowns, builds query conditions from the
 * chosen roadway type, distance range, status and up to four feature criteria, and turns the
 * returned rows into grid rows, optionally split into the stretches where every criterion holds.
 * Distances typed in a configured unit or relative to a distance marker are converted to feet for
 * querying and back to the chosen units for display. Several methods share page state:
 * "RoadwayType" (-1 for all types), "uccCrit1" to "uccCrit4" (placeholder names where the criteria
 * editors are loaded) and "RoadwayKey" (the roadway picked for expiring or activating). The
 * criteria editors get their group number appended to their control IDs, which is how the query
 * code tells the four groups apart. Expire and activate run a load, update and commit sequence
 * inside a named transaction and roll back when the begin or update step fails.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Xml;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Config;
using Welririx.Core.Data;
using Welririx.Core.Configuration;
using Welririx.Core.Data.Paging;
using Welririx.Core.Prefs;
using Welririx.AssetManagement;

using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.WorkManagement;
using Welririx.WorkManagement.Demand;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Abstract base for roadway lookup applets built on the shared asset lookup base; derived
	/// classes supply ZoomToRoadway, while this class handles the search form, query building and
	/// grid loading.
	/// </summary>
	public abstract class BaseLookupRoadwayApplet : Welririx.AssetManagement.AssetLookupBaseApplet
	{
        #region Internal Classes
        /// <summary>
        /// One stretch of a roadway in feet, from startingPoint to endingPoint, with the roadway's
        /// key, ID and description carried along. LengthInFeet is set by the code that creates a
        /// segment, as endingPoint minus startingPoint, and is not recomputed if the points change
        /// afterwards.
        /// </summary>
        protected class RoadwaySegment
        {
            public int rwKey;
            public string rwID;
            public string rwDesc;
            public double startingPoint = 0.0d;
            public double endingPoint = 0.0d;
            public double LengthInFeet = 0.0d;
        }
        #endregion

        #region fields
        /// <summary>
        /// Grid column IDs written by LoadGridData and used to look up column positions; the key
        /// column is also added to the query by ValidateUnknownGridColumn.
        /// </summary>
        private const string COLUMN_ROADWAYKEY = "Roadway.AssetKey";
        private const string COLUMN_ROADWAYID = "Roadway.ID";
        private const string COLUMN_ROADWAYDESC = "Roadway.UnitDesc";
        private const string COLUMN_ROADWAYLENGTH = "Roadway.RoadwayLengthInFeet";
        private const string COLUMN_VERSION = "Roadway.Version";
        private const string COLUMN_ISCURRENT = "Roadway.IsCurrent";

        /// <summary>
        /// Used as the table alias for the roadway table in queries, as the asset name passed to
        /// the base default-value setup, and as one segment of the user preference path for the
        /// default unit.
        /// </summary>
        public const string m_ASSET = "Roadway";
        /// <summary>
        /// Appended to ServerApplication.Path to locate the XML file whose
        /// ROADWAY/UNITSOFMEASURE/UOM nodes list the length units offered in the two distance unit
        /// dropdowns.
        /// </summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";
        /// <summary>
        /// Set on the first call to ValidateUnknownGridColumn, so the roadway table and key column
        /// are added to a query only once for the life of this applet instance.
        /// </summary>
        private bool validateCol = false;
        private double searchFrom = 0d;
        private double searchTo= 0d;
		#endregion

		#region abstract methods
		/// <summary>
		/// Implemented by each derived applet; it receives the roadway key as an object and reports
		/// the outcome as a Result.
		/// </summary>
		public abstract Welririx.Core.Result ZoomToRoadway(object key);
        #endregion

        #region Properties
		/// <summary>
		/// Component type name the base lookup uses for this asset kind; it is the same name passed
		/// to NewComponent when a single roadway is loaded in this class.
		/// </summary>
		protected override string AssetMoniker
		{
			get
			{
				return "Welririx.AssetManagement.Roadway.Roadway";
			}
		}
        #endregion

        #region Event handlers
        protected override Result SetDefaultValues()
        {
            // Passes the roadway asset name to the base overload so defaults are looked up for
            // "Roadway".
            return base.SetDefaultValues(BaseLookupRoadwayApplet.m_ASSET);
        }

        // OSM Support: Fixes GetDecoratedName for the SearchCombos when they display in the OSM tree
        protected string GetDecoratedName2(string id)
        {
            // The ID is tried as given first; only when that lookup returns null is "SearchCombo_"
            // removed and the lookup repeated, so "SearchCombo_ddbRoadwayType" falls back to
            // "ddbRoadwayType". Replace removes every occurrence of the text, not only a leading
            // one.
            string s = GetDecoratedName(id);
            if (s == null)
            {
                id = id.Replace("SearchCombo_", "");
                s = GetDecoratedName(id);
            }

            return s;
        }

        /// <summary>
        /// Removes the state values this applet writes for the roadway type filter and the four
        /// criteria placeholder names before the base cleanup runs.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            this.ClearStateValue("RoadwayType");
            this.ClearStateValue("uccCrit1");
            this.ClearStateValue("uccCrit2");
            this.ClearStateValue("uccCrit3");
            this.ClearStateValue("uccCrit4");
            base.CleanUpStateSettings();
        }
        #endregion

        #region Events
        protected override Result ValidateUnknownGridColumn(GridColumn Column, ArrayList ComponentCollection, SqlBuilder Builder)
        {
            // The roadway table and its key column only need adding once; later calls for other
            // unknown columns skip the builder and report success.
            if (!validateCol)
            {
                validateCol = true;
                Builder.AddTableToQuery("AssetManagement.Roadway", BaseLookupRoadwayApplet.m_ASSET);
                Builder.AddSelectColumn("AssetManagement.Roadway", COLUMN_ROADWAYKEY);
            }
            return Result.Success;
        }

        public override Result InitView()
        {
            // Turns off the custom search cache before the base view setup loads the RoadwayLookup
            // user control from this applet's page path.
            UseCustomSearchCache = false;
            return base.InitView(PagePath + "/RoadwayLookup.ascx");
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // The same applet drives the modal AssetExpireConfirm.aspx page opened by
            // RoadwayExpireRule; that page only needs its fields prefilled and open-work counts
            // shown, so it skips the search form setup done in the else branch.
            if (Page.ViewPage.CompareTo("AssetExpireConfirm.aspx") == 0)
            {
                EditBox text;
                text = (EditBox)this.FindControl("ebExpiredBy");
                if (text != null)
                {
                    text.Text = this.CurrentUser.Employee.EmployeeID;
                }

                text = (EditBox)this.FindControl("ebExpiredDate");
                if (text != null)
                {
                    text.Text = ServerApplication.GetDateToday().ToShortDateString();
                }

                // "RoadwayKey" is saved by RoadwayExpireRule before it opens the confirm page, so
                // it is expected to be in state here; the unboxing cast to int throws if it is
                // missing.
                int rwKey = (int)this.GetStateValue("RoadwayKey");
                IRoadway rw = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                rw.AssetKey = rwKey;
                result += rw.LoadByKey();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    Label lbl;
                    lbl = (Label)this.FindControl("lbInsp");
                    int countOpenInsps = 0;
                    // An inspection counts as open while its completion time still equals the null
                    // default date. The label is only changed when at least one is open, so with
                    // zero open inspections it keeps its markup text.
                    foreach (IRoadwayServiceInspection insp in rw.ServiceInspections)
                    {
                        if (insp.CompletedDateTime == NullDefault.DateTimeDefault)
                        {
                            countOpenInsps++;
                        }
                    }
                    if ((lbl != null) && (countOpenInsps > 0))
                    {
                        // localString starts as the resource key and is overwritten in place with
                        // the localized text, with the count passed as the value to insert.
                        string localString = "AssetNumOpenInspections";
                        result += this.LoadLocalString(ref localString, "AssetNumOpenInspections", countOpenInsps.ToString());
                        lbl.Text = localString;
                    }

                    lbl = (Label)this.FindControl("lbWO");
                    int countOpenWO = 0;
                    // Work orders hang off the roadway's general asset record; each one not marked
                    // completed adds to the count, and as with inspections the label is only set
                    // when the count is above zero.
                    foreach (IWorkOrder wo in rw.Asset.WorkOrders)
                    {
                        if (!wo.IsCompleted)
                        {
                            countOpenWO++;
                        }
                    }
                    if ((lbl != null) && (countOpenWO > 0))
                    {
                        string localString = "AssetNumOpenWorkOrders";
                        result += this.LoadLocalString(ref localString, "AssetNumOpenWorkOrders", countOpenWO.ToString());
                        lbl.Text = localString;
                    }

                }
            }
            else
            {
                // Search form setup runs in this order: base load, roadway type list, the two unit
                // lists and their defaults, optional criteria defaults, the segment checkbox and
                // the first focus control.
                result += base.InitialLoad();

                // Load DDLists
                DropDownBox ddb = FindControl(GetDecoratedName2("SearchCombo_ddbRoadwayType")) as DropDownBox;
                // The type list begins with a localized "all" item whose value is -1; the same -1
                // is stored as "RoadwayType" below, and PerformSearch and OnSelectCriteriaType
                // skip the type filter when they see it.
                ddb.Items.Clear();

                // A blank roadway component is created so the localized string lookup has a
                // component to resolve its resource key against.
                IRoadway rw = this.NewComponent<IRoadway>();

                string allStringTypes = "";
                ServerApplication.Strings.LoadLocalString(ref allStringTypes, rw, "LookupRoadwayApplet_DDListType");
                ddb.Items.Add(new DropDownItem(allStringTypes, "-1"));

                IRoadwayTypeCollection rwTypes = this.NewComponent<IRoadwayTypeCollection>();
                rwTypes.Load();
                // Items are added in the order the ordered collection returns, each valued with
                // the roadway type key as text.
                rwTypes = rwTypes.OrderedRoadwayTypeCollection();

                foreach (IRoadwayType rwType in rwTypes)
                {
                    ddb.Items.Add(new DropDownItem(rwType.RoadwayType, rwType.RoadwayTypeKey.ToString()));
                }

                // set at page initial to show all the consistent data
                SaveStateValue("RoadwayType", -1);
                
                // Both unit lists get identical items: one per configured length unit, valued with
                // its foot multiplier as text, followed by one per distance marker, valued "DM:"
                // plus the marker key. GetFeet and ConvertFeetToUOM tell the two kinds apart by
                // that prefix.
                DropDownBox ddbUOMLow = FindControl(GetDecoratedName2("SearchCombo_ddbLineageFromUOM")) as DropDownBox;
                DropDownBox ddbUOMHigh = FindControl(GetDecoratedName2("SearchCombo_ddbLineageToUOM")) as DropDownBox;
                
                ddbUOMLow.Items.Clear();
                ddbUOMHigh.Items.Clear();

                XmlDocument doc = null;
                // The config path is ServerApplication.Path followed by CONFIGFILENAME, and the
                // parsed document comes back through doc.
                result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref doc);

                // result accumulates every step, so a failure from any earlier call, not only this
                // XML load, also skips adding the unit items.
                if (result.IsSuccess)
                {
                    XmlNodeList uomNodes = doc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
                    foreach (XmlNode uomNode in uomNodes)
                    {
                        // Each UOM node's name attribute is looked up among the configured LENGTH
                        // units; names that return no unit are left out of both lists.
                        LinearUnit configUOM = (LinearUnit)AssetUnitsOfMeasure.GetConfigUOM("LENGTH", uomNode.Attributes["name"].Value);
                        if (configUOM != null)
                        {
                            // because we are now checking if the UOM is a DM, we need to make sure all the footmultipliers are preserved regardless of rounding issues
                            string footMult = configUOM.FootMultiplier.ToString();
                            
                            ddbUOMLow.Items.Add(new DropDownItem(configUOM.UnitName, footMult));
                            ddbUOMHigh.Items.Add(new DropDownItem(configUOM.UnitName, footMult));
                        }
                    }
                }

                // For every distance marker type, the markers of that type are loaded and each
                // becomes an item labelled with the type code and the marker name in brackets,
                // e.g. code "X" and marker "A" give "X(A)", valued "DM:" plus that marker's key.
                IDistanceMarkerTypeCollection distTypeS = this.NewComponent<IDistanceMarkerTypeCollection>();
                result += distTypeS.Load();
                
                // check if they returned anything
                if (result.IsSuccess)
                {
                    foreach (IDistanceMarkerType distType in distTypeS)
                    {
                        IDistanceMarkerCollection distS = this.NewComponent<IDistanceMarkerCollection>();
                        distS.DistMarkTypeKey = distType.DistMarkTypeKey;
                        result += distS.Load();
                        // result is shared across the loop, so once one marker load fails, the
                        // later marker types are still loaded but their items are no longer added.
                        if (result.IsSuccess)
                        {
                            foreach (IDistanceMarker tempDist in distS)
                            {
                                ddbUOMLow.Items.Add(new DropDownItem(distType.Code + "(" +tempDist.Name + ")", "DM:" + tempDist.DistanceMarkerKey));
                                ddbUOMHigh.Items.Add(new DropDownItem(distType.Code + "(" + tempDist.Name + ")", "DM:" + tempDist.DistanceMarkerKey));
                            }
                        }
                    }
                }

                // set the prefered unit on the uoms
                UserPreferences prefs = this.CurrentUser.Preferences;
                // The preference path is Welririx8 / Roadway / UnitOfMeasure; the code reads its
                // value either as a unit name or as "DM:" followed by a distance marker type key.
                object o = prefs.Get(new string[] { "Welririx8", m_ASSET, "UnitOfMeasure" });

                // default to feet if there is no preference
                string sDefaultUnit;
                if (o == null)
                {
                    sDefaultUnit = "Feet";
                }
                else
                {
                    sDefaultUnit = (System.String)o;
                }

                // For a marker preference the default becomes the first marker of that type,
                // written as "DM:" plus its key, the same format as the marker items. If the load
                // fails or the type has no markers, no default is set.
                if (sDefaultUnit.StartsWith("DM:"))
                {
                    // we have a Distance Marker
                    int distMarkTypeKey = (System.Int32)Converter.StringToObject(sDefaultUnit.Substring(3), "System.Int32");
                    IDistanceMarkerCollection distMarkS = this.NewComponent<IDistanceMarkerCollection>();
                    distMarkS.DistMarkTypeKey = distMarkTypeKey;
                    result += distMarkS.Load();

                    if (result.IsSuccess && distMarkS.Count > 0)
                    {
                        IDistanceMarker distMark = distMarkS[0];
                        
                        ddbUOMLow.DefaultValue = "DM:" + distMark.DistanceMarkerKey.ToString();
                        ddbUOMHigh.DefaultValue = "DM:" + distMark.DistanceMarkerKey.ToString();
                    }
                }
                else
                {
                        // A unit name is resolved to its foot multiplier, the value format of the
                        // unit items; a name with no configured unit falls back to feet with
                        // multiplier 1, so the default becomes "1".
                        LinearUnit configUOM = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(sDefaultUnit);
                        double footMult = 0.0d;
                        if (configUOM != null)
                        {
                            footMult = configUOM.FootMultiplier;
                        }
                        else
                        {
                            sDefaultUnit = "Feet";
                            footMult = 1.0d;
                        }

                        // The multiplier is formatted with double.ToString, the same way as the
                        // item values, so the text agrees with a unit item whenever the preferred
                        // unit is listed in the config file.
                        ddbUOMLow.DefaultValue = footMult.ToString();
                        ddbUOMHigh.DefaultValue = footMult.ToString();
                }

				// When PopulateDefaultParameters is set, the criteria placeholders are recorded
				// and their feature lists filled; its result is assigned, replacing the one
				// accumulated so far.
				if(PopulateDefaultParameters)
					result = SetDefaultAssetCriteriaParameters();
				
				// The segment checkbox defaults to checked; a stored "SegmentRoadway" preference,
				// cast to bool, overrides it. When checked, LoadGridData splits each roadway into
				// the stretches that match the criteria.
				CheckBox cbSegment = (CheckBox)this.FindControl("SearchCheck_cbSegment");

				if (cbSegment != null)
				{
					bool chk = true;
					if (Preferences["SegmentRoadway"] != null)
						chk = (bool)Preferences["SegmentRoadway"];

					cbSegment.Checked = chk;
                }


                // The roadway ID editor, when present, receives the first focus on the page.
                EditBox ebRWID = this.FindControl("SearchEdit_ebRWID") as EditBox;

                if (ebRWID != null)
                    FirstFocusControl = ebRWID;
            }

            return result;
        }

		/// <summary>
		/// Records the decorated placeholder name of each criteria area in state before refreshing
		/// the groups. The order matters: OnSelectCriteriaType ends by calling SwapCriteriaGeneral,
		/// which reads "uccCrit" plus the group number from state to know where to load the editor.
		/// </summary>
		public Result SetDefaultAssetCriteriaParameters()
		{
			Result result = Result.Success;

			SaveStateValue("uccCrit1" , GetDecoratedName("uccCrit1"));
			SaveStateValue("uccCrit2" , GetDecoratedName("uccCrit2"));
			SaveStateValue("uccCrit3" , GetDecoratedName("uccCrit3"));
			SaveStateValue("uccCrit4" , GetDecoratedName("uccCrit4"));

			result += OnSelectCriteriaType("ddbCriteria1Type", "ddbFeatureType1", "1");
			result += OnSelectCriteriaType("ddbCriteria2Type", "ddbFeatureType2", "2");
			result += OnSelectCriteriaType("ddbCriteria3Type", "ddbFeatureType3", "3");
			result += OnSelectCriteriaType("ddbCriteria4Type", "ddbFeatureType4", "4");
			
			return result;		
		}

        /// <summary>
        /// Converts a typed distance to feet. A unit string starting with "DM:" holds a distance
        /// marker key, and LinearAssetUtils converts against that marker on the given roadway; any
        /// other string is parsed as a foot multiplier, e.g. 2.5 with multiplier "3" gives 7.5
        /// feet. lineageFeet is 0 until a branch sets it.
        /// </summary>
        private Result GetFeet(int rwKey, double edBoxVal, string uomString, out double lineageFeet) 
        {
            Result result = Result.Success;

            lineageFeet = 0.0d;

            if (uomString.StartsWith("DM:"))
            {
                int distMarkKey = (System.Int32)Converter.StringToObject(uomString.Substring(3), "System.Int32");
                result += LinearAssetUtils.GetFeetFromDistanceMarker(rwKey, distMarkKey, edBoxVal, this.CurrentUser, out lineageFeet);
            }
            else
            {
                double footMul = (System.Double)Converter.StringToObject(uomString, "System.Double");
                lineageFeet = edBoxVal * footMul;
            }
            return result;
        }

        /// <summary>
        /// Inverse of GetFeet, used for display. For a "DM:" unit LinearAssetUtils expresses the
        /// feet relative to the marker and also reports a marker key through resDistMarkKey;
        /// otherwise feet are divided by the multiplier, e.g. 7.5 feet with "3" gives 2.5.
        /// </summary>
        private Result ConvertFeetToUOM(int rwKey, double feet, string newUOM, out double uomValue)
        {
            Result result = Result.Success;

            uomValue = 0.0d;
            
            if (newUOM.StartsWith("DM:"))
            {
                int distMarkKey = (System.Int32)Converter.StringToObject(newUOM.Substring(3), "System.Int32");
                int resDistMarkKey;
                result += LinearAssetUtils.GetDistanceMarkerPointFromFeet(rwKey, distMarkKey, feet, this.CurrentUser, out resDistMarkKey, out uomValue);
            }
            else
            {
                double footMul = (System.Double)Converter.StringToObject(newUOM, "System.Double");
                uomValue = feet / footMul;
            }
            return result;
        }

        /// <summary>
        /// Wraps AddAssetCriteria in a subquery selecting the roadway key of each matching roadway
        /// asset, then requires the outer Roadway.AssetKey to be contained in that set, so a
        /// roadway qualifies when at least one of its assets matches.
        /// </summary>
        private Result AddAssetCriteriaSubQuery(ref DBOperativeCollection where, int assetType, string assetID, double fromFt, double toFt)
        {
            Result result = Result.Success;
            DBOperativeCollection criteria;
            DBOperativeCollection selectColumns = new DBOperativeCollection();
            string tableName = "AssetManagement.Roadway";
            selectColumns.Add(new IDOperativeByCommonID(tableName, "RoadwayAsset.Roadway.AssetKey"));
            result += AddAssetCriteria(out criteria, assetType, assetID, fromFt, toFt);
            DBSubQuery subquery = new DBSubQuery(selectColumns, criteria, null, null);
            where.Add(new IDOperativeByCommonID(tableName, COLUMN_ROADWAYKEY, ComparisonOperator.SubqueryContains, subquery));
            return result;
        }

        /// <summary>
        /// Adds an overlap test between an entity's range and the requested one: the entity must
        /// end at or after fromFt and start at or before toFt. A zero bound adds no condition. With
        /// fromFt 100 and toFt 500, a range 400 to 900 passes (900 &gt;= 100, 400 &lt;= 500) while
        /// 600 to 900 fails.
        /// </summary>
        private Result AddRoadwayFromToDistanceCriteria(ref DBOperativeCollection where, string table, string fromColumn, string toColumn, double fromFt, double toFt)
        {
            Result result = Result.Success;

            string tableName = "AssetManagement.Roadway";
			// table arrives as a relation name such as "RoadwayAsset" and becomes the prefix of
			// both column paths.
			table = table + ".";

            if (fromFt != 0.0d)
            {
				where.Add(new IDOperativeByCommonID(tableName, table + toColumn, ComparisonOperator.GreaterThanOrEqualsTo, fromFt));
            }

            if (toFt != 0.0d)
            {
				where.Add(new IDOperativeByCommonID(tableName, table + fromColumn, ComparisonOperator.LessThanOrEqualsTo, toFt));
            }
            return result;
        }

        /// <summary>
        /// Builds the conditions for roadway assets of one asset type: matching type, the expiry
        /// group, an optional ID match and the distance overlap. GetRoadwaySegments uses the
        /// collection directly; AddAssetCriteriaSubQuery wraps it in a subquery.
        /// </summary>
        private Result AddAssetCriteria(out DBOperativeCollection where, int assetType, string assetID, double fromFt, double toFt)
        {
            Result result = Result.Success;
            string tableName = "AssetManagement.Roadway";
            where = new DBOperativeCollection();
            DBOperativeCollection expire = new DBOperativeCollection();

            where.Add(new IDOperativeByCommonID(tableName, "RoadwayAsset.AssociatedAsset.AssetType.AssetType", ComparisonOperator.Equal, assetType));
            
            // get nullOps
            expire.Add(new IDOperativeByCommonID(tableName, "RoadwayAsset.IsExpired", ComparisonOperator.NotEqual, "Y"));
            expire.Add(new IDOperativeByCommonID(tableName, "RoadwayAsset.IsExpired", ComparisonOperator.Is, true));
            where.Add(new IDOpNestCollection(expire, Concatinator.Or, Concatinator.And));

            // AssetId is optional
            assetID = assetID.Trim();
            // A blank or whitespace ID adds no condition. An ID containing % is compared with
            // Like, so "AB%" finds every ID starting with AB; otherwise an exact Equal comparison
            // is used. The trimmed value is what gets compared.
            if (assetID.Trim().Length > 0)
            {
                if (assetID.Contains("%"))
                {
                    where.Add(new IDOperativeByCommonID(tableName, "RoadwayAsset.AssociatedAsset.ID", ComparisonOperator.Like, assetID));
                }
                else
                {
                    where.Add(new IDOperativeByCommonID(tableName, "RoadwayAsset.AssociatedAsset.ID", ComparisonOperator.Equal, assetID));
                }
            }

            // The asset's own FeetFromEntity and FeetToEntity columns are tested against the
            // requested range.
            result += this.AddRoadwayFromToDistanceCriteria(ref where, "RoadwayAsset", "FeetFromEntity", "FeetToEntity", fromFt, toFt);

            return result;
        }

        /// <summary>
        /// Same pattern as AddAssetCriteriaSubQuery for elements, lanes and markings: criteriaTable
        /// names the related table, and its Roadway column is selected so the outer roadway key can
        /// be tested against that set.
        /// </summary>
        private Result AddRoadwayCriteriaSubQuery(ref DBOperativeCollection where, int criteriaTypeKey, string criteriaValue, string criteriaTable, string criteriaTableTypeColumn, double fromFt, double toFt)
        {
            Result result = Result.Success;
            DBOperativeCollection selectColumns = new DBOperativeCollection();
            DBOperativeCollection criteria;
            string tableName = "AssetManagement.Roadway";

            selectColumns.Add(new IDOperativeByCommonID(tableName, criteriaTable + ".Roadway"));
            result += AddRoadwayCriteria(out criteria, criteriaTypeKey, criteriaValue, criteriaTable, criteriaTableTypeColumn, fromFt, toFt);
            DBSubQuery subquery = new DBSubQuery(selectColumns, criteria, null, null);
            where.Add(new IDOperativeByCommonID(tableName, COLUMN_ROADWAYKEY, ComparisonOperator.SubqueryContains, subquery));
            return result;
        }

        /// <summary>
        /// Conditions for one element, lane or marking type: the distance overlap on
        /// criteriaTable's own from and to columns, the type key compared through
        /// criteriaTableTypeColumn, and an optional CharacterFieldValue match.
        /// </summary>
        private Result AddRoadwayCriteria(out DBOperativeCollection where, int criteriaTypeKey, string criteriaValue, string criteriaTable, string criteriaTableTypeColumn, double fromFt, double toFt)
        {
            Result result = Result.Success;
            where = new DBOperativeCollection();
            string tableName = "AssetManagement.Roadway";

            // This call runs before criteriaTable gets its trailing dot, because
            // AddRoadwayFromToDistanceCriteria appends the dot itself; the order keeps the column
            // paths to a single dot.
            result += this.AddRoadwayFromToDistanceCriteria(ref where, criteriaTable, "FeetFromEntity", "FeetToEntity", fromFt, toFt);

            criteriaTable = criteriaTable + ".";

            where.Add(new IDOperativeByCommonID(tableName, criteriaTable + criteriaTableTypeColumn, ComparisonOperator.Equal, criteriaTypeKey));
            // The value is trimmed only for the emptiness test; the untrimmed text is what is
            // compared, with Like when it contains %.
            if (criteriaValue.Trim().Length > 0)
            {
                if (criteriaValue.Contains("%"))
                {
                    where.Add(new IDOperativeByCommonID(tableName, criteriaTable + "CharacterFieldValue", ComparisonOperator.Like, criteriaValue));
                }
                else
                {
                    where.Add(new IDOperativeByCommonID(tableName, criteriaTable + "CharacterFieldValue", ComparisonOperator.Equal, criteriaValue));
                }
            }
            return result;
        }

        /// <summary>
        /// Attribute counterpart of the other subquery helpers; criteriaIteration is passed through
        /// so AddAttributeCriteria can find the range controls of the right criteria group.
        /// </summary>
        private Result AddAttributeCriteriaSubQuery(ref DBOperativeCollection where, int attributeTypeKey, string attributeValue, double fromFt, double toFt, int criteriaIteration)
        {
            Result result = Result.Success;
            DBOperativeCollection selectColumns = new DBOperativeCollection();
            DBOperativeCollection criteria;
            string tableName = "AssetManagement.Roadway";

            selectColumns.Add(new IDOperativeByCommonID(tableName, "RWAttribute.Roadway"));
            result += AddAttributeCriteria(out criteria, attributeTypeKey, attributeValue, fromFt, toFt, criteriaIteration);
            DBSubQuery subquery = new DBSubQuery(selectColumns, criteria, null, null);
            where.Add(new IDOperativeByCommonID(tableName, COLUMN_ROADWAYKEY, ComparisonOperator.SubqueryContains, subquery));
            return result;
        }

        /// <summary>
        /// Conditions for one attribute type. The attribute type record is loaded to learn its data
        /// type, which picks the value column: DateFieldValue for DATE, FloatFieldValue for NUMBER
        /// and CharacterFieldValue for TEXT and LIST. Any other data type adds only the type and
        /// distance conditions.
        /// </summary>
        private Result AddAttributeCriteria(out DBOperativeCollection where, int attributeTypeKey, string attributeValue, double fromFt, double toFt, int criteriaIteration)
        {
            Result result = Result.Success;
            where = new DBOperativeCollection();
            string tableName = "AssetManagement.Roadway";

            result += this.AddRoadwayFromToDistanceCriteria(ref where, "RWAttribute", "FeetFromEntity", "FeetToEntity", fromFt, toFt);

            where.Add(new IDOperativeByCommonID(tableName, "RWAttribute.AttributeDefinition.AttributeTypeKey", ComparisonOperator.Equal, attributeTypeKey));

            IAttributeType attributeType = (IAttributeType)this.NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
            attributeType.AttributeTypeKey = attributeTypeKey;
            attributeType.LoadByKey();

            switch (attributeType.AttributeType.ToUpper())
            {
                case "DATE":
                    {
                        // The range control ID carries the group number appended by
                        // SwapCriteriaDate, e.g. "srDate2" for group 2. An empty box leaves the
                        // bound at the null default date, and only dates later than that default
                        // add a condition; DateTime.Parse throws on text that is not a date.
                        SearchRange cp = (Welririx.UI.Web.Controls.SearchRange)this.GetControlValueContaining("srDate" + criteriaIteration.ToString());
                        if (cp != null)
                        {
                            DateTime fromDate = NullDefault.DateTimeDefault;
                            if (cp[0].Text.Length > 0)
                                fromDate = DateTime.Parse(cp[0].Text);

                            DateTime toDate = NullDefault.DateTimeDefault;
                            if (cp[1].Text.Length > 0)
                                toDate = DateTime.Parse(cp[1].Text);

                            if (fromDate > NullDefault.DateTimeDefault)
                                where.Add(new IDOperativeByCommonID(tableName, "RWAttribute.DateFieldValue", ComparisonOperator.GreaterThanOrEqualsTo, fromDate));

                            if (toDate > NullDefault.DateTimeDefault)
                                where.Add(new IDOperativeByCommonID(tableName, "RWAttribute.DateFieldValue", ComparisonOperator.LessThanOrEqualsTo, toDate));
                        }
                        break;
                    }
                case "NUMBER":
                    {
                        // Same lookup for "srNumber" plus the group number. A bound of 0 adds no
                        // condition, so a range of 0 to 10 only tests the upper bound.
                        SearchRange cp = (Welririx.UI.Web.Controls.SearchRange)this.GetControlValueContaining("srNumber" + criteriaIteration.ToString());
                        if (cp != null)
                        {
                            double fromNum = Converter.CastToDouble(cp[0].Text);
                            double toNum = Converter.CastToDouble(cp[1].Text);

                            if (fromNum != 0.0d)
                                where.Add(new IDOperativeByCommonID(tableName, "RWAttribute.FloatFieldValue", ComparisonOperator.GreaterThanOrEqualsTo, fromNum));

                            if (toNum != 0.0d)
                                where.Add(new IDOperativeByCommonID(tableName, "RWAttribute.FloatFieldValue", ComparisonOperator.LessThanOrEqualsTo, toNum));
                        }
                        break;
                    }
                case "TEXT":
                case "LIST":
                    {
                        // Text and list attributes use the value from the group's ebCrit editor;
                        // an empty value adds nothing and a % switches the comparison to Like.
                        if (attributeValue.Length > 0)
                        {
                            if (attributeValue.Contains("%"))
                            {
                                where.Add(new IDOperativeByCommonID(tableName, "RWAttribute.CharacterFieldValue", ComparisonOperator.Like, attributeValue));
                            }
                            else
                            {
                                where.Add(new IDOperativeByCommonID(tableName, "RWAttribute.CharacterFieldValue", ComparisonOperator.Equal, attributeValue));
                            }
                        }
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Visits criteria groups 1 to 4 in order. A group contributes only when its category is
        /// set and its feature type is chosen (not -1); its ebCrit value is optional. Each group
        /// adds its own subquery condition to the same collection, and unrecognised categories add
        /// nothing.
        /// </summary>
        private Result AddSearchCritera(ref DBOperativeCollection where, double fromFt, double toFt)
        {
            Result result = Result.Success;
            for (int attribGroupID = 1; attribGroupID < 5; attribGroupID++)
            {
                string strCritType = (string)this.GetControlValueContaining("ddbCriteria" + attribGroupID + "Type");
                if ((strCritType != null) && (strCritType.Length > 0))
                {
                    int intFType = -1;
                    object objFType = this.GetControlValueContaining("ddbFeatureType" + attribGroupID);
                    string strFType = (string)objFType;
                    // The feature list values are keys written by OnSelectCriteriaType, with -1
                    // for the -None- entry; Int32.Parse throws on text that is not a number.
                    if ((objFType != null) && (strFType.Length > 0))
                        intFType = Int32.Parse(strFType);

                    if (intFType != -1)
                    {
                        string strCritValue = "";	// value is not a required parameter
                        object arObj = this.GetControlValueContaining("ebCrit" + attribGroupID);
                        if (arObj != null)
                            strCritValue = arObj.ToString();

                        switch (strCritType.Trim().ToUpper())
                        {
                            case "ASSET":
                                {
                                    result += AddAssetCriteriaSubQuery(ref where, intFType, strCritValue, fromFt, toFt);
                                    break;
                                }
                            case "ATTRIBUTE":
                                {
                                    result += AddAttributeCriteriaSubQuery(ref where, intFType, strCritValue, fromFt, toFt, attribGroupID);
                                    break;
                                }
                            case "ELEMENT":
                                {
                                    result += AddRoadwayCriteriaSubQuery(ref where, intFType, strCritValue, "Element", "ElementDefinition.ElementKey", fromFt, toFt);
                                    break;
                                }
                            case "LANE":
                                {
                                    result += AddRoadwayCriteriaSubQuery(ref where, intFType, strCritValue, "Lane", "LaneDefinition.LaneKey", fromFt, toFt);
                                    break;
                                }
                            case "MARKING":
                                {
                                    result += AddRoadwayCriteriaSubQuery(ref where, intFType, strCritValue, "Marking", "MarkingDefinition.MarkingKey", fromFt, toFt);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the stretches of one roadway, within searchStart to searchEnd, where every
        /// chosen criterion holds. It starts from one segment covering the whole range and, for
        /// each valid group, queries that feature's from and to positions on this roadway, merges
        /// them into disjoint stretches and intersects them with the current list. With no valid
        /// group the single starting segment is returned.
        /// </summary>
        private Result GetRoadwaySegments(out ArrayList roadwaySegments, double searchStart, double searchEnd, int roadwayKey)
        {
            Result result = Result.Success;
            roadwaySegments = new ArrayList();

            DataSetPager dsPager = null;
            ArrayList criteriaSegments;
            RoadwaySegment initialSegment = new RoadwaySegment();
            initialSegment.startingPoint = searchStart;
            initialSegment.endingPoint = searchEnd;
            initialSegment.rwKey = roadwayKey;
            // The placeholder ID and description are only carried through the segments;
            // LoadGridData writes the values from the search row instead.
            initialSegment.rwID = "rwID";
            initialSegment.rwDesc = "rwDesc";

            roadwaySegments.Add(initialSegment);

            string tableName = "AssetManagement.Roadway";
            string selectKeyTable = "";
            DBOperativeCollection dbo = new DBOperativeCollection();
            bool validCriteriaSelected = true;


            // for each of the search criteria
            for (int ii = 1; ii < 5; ii++)
            {
                string strCritType = (string)this.GetControlValueContaining("ddbCriteria" + ii + "Type");
                if ((strCritType != null) && (strCritType.Length > 0))
                {
                    int intFType = -1;
                    object objFType = this.GetControlValueContaining("ddbFeatureType" + ii);
                    string strFType = (string)objFType;
                    if ((objFType != null) && (strFType.Length > 0))
                        intFType = Int32.Parse(strFType);

                    if (intFType != -1)
                    {
                        string strCritValue = "";	// value is not a required parameter
                        object arObj = this.GetControlValueContaining("ebCrit" + ii);
                        if (arObj != null)
                            strCritValue = arObj.ToString();

                        // A new builder is created for each group so its conditions and ordering
                        // do not mix with the previous group's query.
                        SqlBuilder q = new SqlBuilder(this.CurrentUser.GetProvider());

                        validCriteriaSelected = true;

                        switch (strCritType.Trim().ToUpper())
                        {
                            case "ASSET":
                                {
                                    // dbo is replaced by a fresh collection from AddAssetCriteria
                                    // and then limited to this roadway by key; the other branches
                                    // follow the same pattern with their own table.
                                    result += AddAssetCriteria(out dbo, intFType, strCritValue, searchStart, searchEnd);
                                    selectKeyTable = "RoadwayAsset";
                                    dbo.Add(new IDOperativeByCommonID(tableName, "RoadwayAsset.Roadway.AssetKey", ComparisonOperator.Equal, roadwayKey));
                                    break;
                                }
                            case "ATTRIBUTE":
                                {
                                    result += AddAttributeCriteria(out dbo, intFType, strCritValue, searchStart, searchEnd, ii);
                                    selectKeyTable = "RWAttribute";
                                    dbo.Add(new IDOperativeByCommonID(tableName, "RWAttribute.Roadway.AssetKey", ComparisonOperator.Equal, roadwayKey));
                                    break;
                                }
                            case "ELEMENT":
                                {
                                    result += AddRoadwayCriteria(out dbo, intFType, strCritValue, "Element", "ElementDefinition.ElementKey", searchStart, searchEnd);
                                    selectKeyTable = "Element";
                                    dbo.Add(new IDOperativeByCommonID(tableName, "Element.Roadway.AssetKey", ComparisonOperator.Equal, roadwayKey));
                                    break;
                                }
                            case "LANE":
                                {
                                    result += AddRoadwayCriteria(out dbo, intFType, strCritValue, "Lane", "LaneDefinition.LaneKey", searchStart, searchEnd);
                                    selectKeyTable = "Lane";
                                    dbo.Add(new IDOperativeByCommonID(tableName, "Lane.Roadway.AssetKey", ComparisonOperator.Equal, roadwayKey));
                                    break;
                                }
                            case "MARKING":
                                {
                                    result += AddRoadwayCriteria(out dbo, intFType, strCritValue, "Marking", "MarkingDefinition.MarkingKey", searchStart, searchEnd);
                                    selectKeyTable = "Marking";
                                    dbo.Add(new IDOperativeByCommonID(tableName, "Marking.Roadway.AssetKey", ComparisonOperator.Equal, roadwayKey));
                                    break;
                                }
                            default:
                                {
                                    validCriteriaSelected = false;
                                    break;
                                }
                        }
                        if (validCriteriaSelected)
                        {
                            // Rows must arrive sorted by start position, with FeetFromEntity
                            // selected first and FeetToEntity second, because MergeRoadwaySegments
                            // reads row[0] and row[1] and assumes ascending starts.
                            q.AddOrderBy(tableName, selectKeyTable + ".FeetFromEntity");
                            q.AddSelectOperativeByCommonID(new IDOperativeByCommonID(tableName, selectKeyTable + ".FeetFromEntity"));
                            q.AddSelectOperativeByCommonID(new IDOperativeByCommonID(tableName, selectKeyTable + ".FeetToEntity"));
                            q.SetAllWhereOperatives(dbo);
                            result += q.ExecuteSql(ref dsPager);
                            // If a group's query returns a table with no rows,
                            // MergeRoadwaySegments yields an empty list and the intersection
                            // empties roadwaySegments, so that roadway gets no segment rows.
                            if ((result.IsSuccess) &&
                                (dsPager.Tables.Count > 0))
                            {
                                result += MergeRoadwaySegments(dsPager, out criteriaSegments, searchStart, searchEnd, "rwID", "rwDesc", roadwayKey);
                                result += CombineRoadwaySegments(ref roadwaySegments,criteriaSegments);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Turns rows of from and to feet, sorted by start, into disjoint segments clipped to the
        /// search range. A row that overlaps or touches the open segment extends it; a row starting
        /// after it closes it. Trace with search 0 to 250 and rows (0,100), (50,150), (200,300):
        /// the first opens 0-100, the second extends it to 150, the third is clipped to 200-250 and
        /// closes 0-150 (length 150), and 200-250 (length 50) is added after the loop.
        /// </summary>
        private Result MergeRoadwaySegments(DataSetPager dsPager, out ArrayList roadwaySegments, double searchStart, double searchEnd, string rwID, string rwDesc, int rwKey)
        {
            Result result = Result.Success;
            roadwaySegments = new ArrayList();
            RoadwaySegment tempItem = new RoadwaySegment();
            // An ending point of -1 marks that no segment is open yet, so the first row opens one
            // and nothing is emitted before it.
            tempItem.endingPoint = -1;
            double startFt;
            double endFt;

            foreach(DataRow row in dsPager.Tables[0].Rows)
            {
                if (row.ItemArray.Length > 0)
                {
                    startFt = Converter.CastToDouble(row[0]);
                    endFt = Converter.CastToDouble(row[1]);
                    if (startFt < searchStart)
                    {
                        startFt = searchStart;
                    }
                    if (endFt > searchEnd)
                    {
                        endFt = searchEnd;
                    }

                    // A start equal to the open segment's end counts as continuing, so touching
                    // ranges merge into one segment.
                    if (startFt > tempItem.endingPoint) 
                    {  // start while segment
                        //if the last segment was not a dummy ending segment then add it
                        if (tempItem.endingPoint > -1)
                        {
                            tempItem.LengthInFeet = tempItem.endingPoint -tempItem.startingPoint;
                            roadwaySegments.Add(tempItem);
                        }
                        //create new segment
                        tempItem = new RoadwaySegment();
                        tempItem.startingPoint = startFt;
                        tempItem.endingPoint = endFt;
                        tempItem.rwID = rwID;
                        tempItem.rwDesc = rwDesc;
                        tempItem.rwKey = rwKey;
                    }
                    else
                    {	
                        //no while segment here so figure out ending point
                        if (tempItem.endingPoint < endFt)
                        {
                            tempItem.endingPoint = endFt;
                        }
                    }
                }
            }
            //add last segment
            if (tempItem.endingPoint > -1)
            {
                //if the last segment was not a dummy ending segment then add it
                if (tempItem.endingPoint > -1)
                {
                    tempItem.LengthInFeet = tempItem.endingPoint -tempItem.startingPoint;
                    roadwaySegments.Add(tempItem);
                }
            }
            // With no rows the pending segment keeps -1 and nothing is added, so the returned list
            // is empty.
            return result;
        }

        /// <summary>
        /// Intersects the current segments with one criterion's segments and replaces the current
        /// list with the result. A current segment lying fully inside a criterion segment is kept
        /// unchanged and the inner loop stops; one that only partly overlaps yields one piece per
        /// overlapping criterion segment. Example: current 0-250 against criteria 0-150 and 200-250
        /// gives 0-150 and 200-250. Segments that only touch at an end give no piece.
        /// </summary>
        private Result CombineRoadwaySegments(ref ArrayList roadwaySegments, ArrayList criteriaSegments)
        {
            Result result = Result.Success;
            ArrayList combinedSegments = new ArrayList();
            foreach (RoadwaySegment tempSegment in roadwaySegments)
            {
                foreach(RoadwaySegment tempSegment2 in criteriaSegments)
                {
                    if ((tempSegment.startingPoint >= tempSegment2.startingPoint) &&
                        (tempSegment.endingPoint <= tempSegment2.endingPoint))
                    {
                        //inside overlap
                        combinedSegments.Add(CreateOverlappingRoadwaySegment(tempSegment, tempSegment2));
                        break;
                    }
                    else if((tempSegment.startingPoint < tempSegment2.endingPoint) &&
                        (tempSegment.endingPoint > tempSegment2.startingPoint))
                    {
                        //outside overlap
                        combinedSegments.Add(CreateOverlappingRoadwaySegment(tempSegment, tempSegment2));
                    }
                }
            }
            roadwaySegments = combinedSegments;
            return result;
        }

        /// <summary>
        /// Returns the intersection of two segments: the later start and the earlier end, with ID,
        /// description and key taken from seg. For 0-250 and 200-300 that is 200-250, length 50.
        /// Callers only pass overlapping pairs, so the length is not negative.
        /// </summary>
        private RoadwaySegment CreateOverlappingRoadwaySegment(RoadwaySegment seg, RoadwaySegment seg2)
        {
            RoadwaySegment combinedSegment = new RoadwaySegment();
            combinedSegment.rwDesc = seg.rwDesc;
            combinedSegment.rwID = seg.rwID;
            combinedSegment.rwKey = seg.rwKey;

            if (seg.startingPoint > seg2.startingPoint)
            {
                combinedSegment.startingPoint = seg.startingPoint;
            }
            else
            {
                combinedSegment.startingPoint = seg2.startingPoint;
            }
            if (seg.endingPoint > seg2.endingPoint)
            {
                combinedSegment.endingPoint = seg2.endingPoint;
            }
            else
            {
                combinedSegment.endingPoint = seg.endingPoint;
            }
            combinedSegment.LengthInFeet = combinedSegment.endingPoint - combinedSegment.startingPoint;
            return combinedSegment;
        }
        #endregion

        #region Remote Methods
        /// <summary>
        /// Opens the roadway edit child applet for the single selected grid row, passing its "Key"
        /// cell value, and registers RefreshSearchGrid as the callback so the search can be rerun
        /// through it. More than one selected row shows a message; no selection does nothing.
        /// </summary>
        public Result OnRoadwayEdit()
        {
            Result result = Result.Success;
            GridState gridstate = (GridState)this.GetControlValueContaining("gdSearch");
            if (gridstate != null && gridstate.SelectedRows.Count > 0)
            {
                if (gridstate.SelectedRows.Count == 1)
                {
                    GridState.GridRow selRow = gridstate.SelectedRows[0];
                    int rwKey = (int)selRow.Cells.GetByInternalColumnID("Key").Value;

                    result += this.CallChildApplet("Welririx.AssetManagement.Roadway.CreateRoadwayApplet", new EventDelegate(this.RefreshSearchGrid), rwKey);
                }
                else
                {
                    result += OpenMessageBox((LoadLocalString("SelectOnlyOneItem")));
                }
            }
            return result;
        }

        /// <summary>
        /// Starts the expire flow for the single selected roadway. The key goes into state first
        /// because the confirm page's InitialLoad and ExpireAsset both read "RoadwayKey" from
        /// there. The modal only opens when the expire time still equals the null default date;
        /// otherwise a message says the roadway is already expired.
        /// </summary>
        public Result RoadwayExpireRule()
        {
            Result result = Result.Success;
            GridState gridstate = (GridState)this.GetControlValueContaining("gdSearch");
            if (gridstate != null && gridstate.SelectedRows.Count > 0)
            {
                if (gridstate.SelectedRows.Count == 1)
                {
                    GridState.GridRow selRow = gridstate.SelectedRows[0];
                    int rwKey = (int)selRow.Cells.GetByInternalColumnID("Key").Value;

                    this.SaveStateValue("RoadwayKey", rwKey);

                    IRoadway rw = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    rw.AssetKey = rwKey;
                    result += rw.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        DateTime expired = rw.ExpireDateTime;
                        if (expired == NullDefault.DateTimeDefault)
                        {
                            result += this.OpenModalWindow(PagePath + "/../AssetManagementApplet/AssetExpireConfirm.aspx", 400, 350, "Asset Expire Confirm");
                        }
                        else
                        {
                            result += OpenMessageBox((LoadLocalString("RoadwayAlreadyExpired")));
                        }
                    }
                }
                else
                {
                    result += OpenMessageBox((LoadLocalString("SelectOnlyOneItem")));
                }
            }
            return result;
        }

        /// <summary>
        /// Called with the name and date entered on the confirm page. It reloads the roadway from
        /// "RoadwayKey", sets who expired it and when, then begins the "UpdateRoadway" transaction,
        /// updates and commits; a failed begin or update leads to a rollback. Exceptions are shown
        /// in an error box and the result built so far is returned.
        /// </summary>
        public override Result ExpireAsset(string ExpireName, DateTime ExpireDt)
        {
            Result result = Result.Success;
            try
            {
                int rwKey = (int)this.GetStateValue("RoadwayKey");

                IRoadway rw = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                rw.AssetKey = rwKey;

                result += rw.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    rw.ExpiredBy.EmployeeID = ExpireName;
                    rw.ExpireDateTime = ExpireDt;

                    // From here result is assigned rather than added to, so each transaction
                    // step's outcome replaces the load result.
                    result = rw.BeginTransaction("UpdateRoadway");
                    if (result.IsSuccess)
                    {
                        result = rw.Update();
                    }


                    if (result.IsSuccess)
                    {
                        result = rw.CommitTransaction("UpdateRoadway");
                    }
                    else
                    {
                        rw.RollBackTransaction("UpdateRoadway");
                    }

                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;

        }

        /// <summary>
        /// Offers to reactivate the single selected roadway, which applies only when it has an
        /// expire date later than the null default. Roadways that are not current get a different
        /// prompt text; both are Yes/No boxes whose answer goes to ActivateRoadway. The key is
        /// saved to state first because ActivateRoadway reads it after the user answers.
        /// </summary>
        public Result RoadwayActivateRule()
        {
            Result result = Result.Success;
            GridState gridstate = (GridState)this.GetControlValueContaining("gdSearch");
            if (gridstate != null && gridstate.SelectedRows.Count > 0)
            {
                if (gridstate.SelectedRows.Count == 1)
                {
                    GridState.GridRow selRow = gridstate.SelectedRows[0];
                    int rwKey = (int)selRow.Cells.GetByInternalColumnID("Key").Value;

                    this.SaveStateValue("RoadwayKey", rwKey);

                    IRoadway rw = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    rw.AssetKey = rwKey;
                    result += rw.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        DateTime expired = rw.ExpireDateTime;
                        if (expired > NullDefault.DateTimeDefault)
                        {
                            if (!rw.IsCurrent)
                            {
                                string localString = LoadLocalString("ActivateAssetPromptCurrent");
                                Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType type = Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.YesNo;
                                Welririx.UI.Web.Events.EventDelegate handler = new Welririx.UI.Web.Events.EventDelegate(this.ActivateRoadway);
                                Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton[] buttons = { Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.Two };
                                result = base.OpenMessageBox(localString, type, handler, buttons);
                            }
                            else
                            {
                                string localString = LoadLocalString("ActivateAssetPrompt");
                                Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType type = Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.YesNo;
                                Welririx.UI.Web.Events.EventDelegate handler = new Welririx.UI.Web.Events.EventDelegate(this.ActivateRoadway);
                                Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton[] buttons = { Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.Two };
                                result = base.OpenMessageBox(localString, type, handler, buttons);
                            }
                        }
                        else
                        {
                            result += OpenMessageBox((LoadLocalString("RoadwayAlreadyActive")));
                        }
                    }
                }
                else
                {
                    result += OpenMessageBox((LoadLocalString("SelectOnlyOneItem")));
                }
            }
            return result;
        }

        /// <summary>
        /// Message box callback: vals[0] holds the button answer, and only "YES" in any letter case
        /// continues. The roadway from "RoadwayKey" is reloaded, its expired-by employee cleared
        /// and its expire time reset to the null default date, the value the expire and activate
        /// rules treat as active, then saved with the same transaction steps as ExpireAsset.
        /// </summary>
        public Result ActivateRoadway(params object[] vals)
        {
            Result result = Result.Success;

            string userResponse = string.Empty;

            if (vals[0] != null)
            {
                userResponse = Converter.CastToString(vals[0]);
            }
            if (userResponse.ToUpper() == "YES")
            {
                try
                {
                    int rwKey = this.GetStateValue<int>("RoadwayKey");
                    IRoadway rw = this.NewComponent<IRoadway>();
                    rw.AssetKey = rwKey;
                    result += rw.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        rw.ExpiredBy.EmployeeID = "";
                        rw.ExpireDateTime = NullDefault.DateTimeDefault;

                        result = rw.BeginTransaction("UpdateRoadway");
                        if (result.IsSuccess)
                        {
                            result = rw.Update();
                        }


                        if (result.IsSuccess)
                        {
                            result = rw.CommitTransaction("UpdateRoadway");
                        }
                        else
                        {
                            rw.RollBackTransaction("UpdateRoadway");
                        }

                    }
                }
                catch (Exception ex)
                {
                    OpenErrorBox(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Delegate target for child applets; its arguments are ignored and the search is rerun.
        /// </summary>
        public Result RefreshSearchGrid(params object[] parms)
        {
            return this.PerformSearch();
        }

        /// <summary>
        /// Stores the chosen roadway type key and rebuilds all four feature lists so they only
        /// offer types for that roadway type; -1, the "all" item, removes the filter. An empty
        /// selection changes nothing, and Int32.Parse throws on text that is not a number.
        /// </summary>
        public Result OnSelectRWType()
        {
            Result result = Result.Success;

            string strRoadwayType = (string)this.GetControlValueContaining("ddbRoadwayType");
            if (strRoadwayType.Length > 0)
            {
                int roadwayTypeKey = Int32.Parse(strRoadwayType);
                SaveStateValue("RoadwayType", roadwayTypeKey);
                
                OnSelectCriteriaType("ddbCriteria1Type", "ddbFeatureType1", "1");
                OnSelectCriteriaType("ddbCriteria2Type", "ddbFeatureType2", "2");
                OnSelectCriteriaType("ddbCriteria3Type", "ddbFeatureType3", "3");
                OnSelectCriteriaType("ddbCriteria4Type", "ddbFeatureType4", "4");
            }

            return result;
        }

        /// <summary>
        /// Fills itemList with alternating label and key entries, the layout OnSelectCriteriaType
        /// reads two at a time, from a collection sorted by code. When neighbouring records share a
        /// code, ignoring case, each gets its roadway type appended to tell them apart. Trace for
        /// (A,k1,T1), (A,k2,T2), (B,k3,T1): the output is "A  ( T1 )", k1, "A  ( T2 )", k2, "B",
        /// k3. Each record is held back one step so its label can depend on the next record.
        /// </summary>
        protected Result BuildCriteriaList(IComponentCollection coll, string keyProperty, string codeProperty, string roadwayTypeProperty, ref ArrayList itemList)
        {
            Result result = Result.Success;

            string code = "";
            string roadwayTypeCode = "";
            int tempKey = 0;
            bool writeCode = false;

            itemList.Clear();

            if (result.IsSuccess && coll.Count > 0)
            {
                foreach (IComponent component in coll)
                {
                    // Records whose key was already emitted are skipped. The list mixes string
                    // labels and int keys, so only an earlier key entry can match; the key still
                    // held back is not in the list yet.
                    if (!itemList.Contains(component.GetProperty<Int32>(keyProperty)))
                    {
                        // if code is zero then the first record
                        if (code.Length == 0)
                        {
                            code = component.GetProperty<string>(codeProperty);
                            roadwayTypeCode = component.GetProperty<string>(roadwayTypeProperty);
                            tempKey = component.GetProperty<Int32>(keyProperty);
                            writeCode = false;
                        }
                        else
                        {
                            // check to see if it is the same as the last one - if so combine and use it next time around
                            if (String.Compare(component.GetProperty<string>(codeProperty).ToUpper(), code.ToUpper()) == 0)
                            {
                                itemList.Add(code + "  ( " + roadwayTypeCode + " )");
                                writeCode = true;
                            }
                            else
                            {
                                if (writeCode)
                                {
                                    itemList.Add(code + "  ( " + roadwayTypeCode + " )");
                                }
                                else
                                {
                                    itemList.Add(code);
                                }
                                writeCode = false;
                            }
                            itemList.Add(tempKey);
                            code = component.GetProperty<string>(codeProperty);
                            roadwayTypeCode = component.GetProperty<string>(roadwayTypeProperty);
                            tempKey = component.GetProperty<Int32>(keyProperty);
                        }
                    }
                }
                // The last held record is written after the loop, with the roadway type suffix
                // only if it matched the record before it.
                if (writeCode)
                {
                    itemList.Add(code + "  ( " + roadwayTypeCode + " )");
                }
                else
                {
                    itemList.Add(code);
                }
                itemList.Add(tempKey);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds one criteria group's feature type list for the chosen category (asset,
        /// attribute, element, lane or marking), filtered by the stored roadway type unless it is
        /// -1. The list is sent to the browser as a command with -None- (-1) first, the group's
        /// feature value is reset to -1, and the group's editor goes back to the general one.
        /// Nothing happens when the category is empty.
        /// </summary>
        protected Result OnSelectCriteriaType(string featCategoryDDB_ID, string featTypeDDB_ID, string CritNumber)
        {
            Result result = Result.Success;
            // "RoadwayType" is expected in state; InitialLoad stores -1 and OnSelectRWType stores
            // the chosen key. The unboxing cast throws if it was never set.
            int roadwayTypeKey = (int)this.GetStateValue("RoadwayType");
            string selected = (string)this.GetControlValueContaining(featCategoryDDB_ID);

			// When the category control has no posted value, the dropdown's current selection is
			// used instead.
			if (selected == null)
				{
					DropDownBox ddb = (DropDownBox)this.FindControl(GetDecoratedName2("SearchCombo_" + featCategoryDDB_ID));
					selected = ddb.SelectedValue;
				}
            ArrayList itemList = new ArrayList(0);

            if (selected.Length > 0)
            {
                switch (selected.ToLower())
                {
                    case "asset":
                        {
                            IAssetTypeCollection assetTypeS = (IAssetTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");

                            if (roadwayTypeKey != -1)
                            {
                                assetTypeS.RoadwayType = roadwayTypeKey;
                            }
                            result += assetTypeS.Load();
                            if (result.IsSuccess)
                            {
                                // Asset types are added in load order with their description as
                                // label and no roadway type suffix; a key already in the list is
                                // skipped.
                                foreach (IAssetType assetType in assetTypeS)
                                {
                                    if (!itemList.Contains(assetType.AssetTypeKey))
                                    {
                                        itemList.Add(assetType.AssetTypeKey_Reference.Description);
                                        itemList.Add(assetType.AssetTypeKey);
                                    }
                                }
                            }
                            break;
                        }
                    case "attribute":
                        {
                            IAttributeTypeCollection attributeCollection = (IAttributeTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
                            if (roadwayTypeKey != -1)
                            {
                                attributeCollection.RoadwayType = roadwayTypeKey;
                            }

                            // Sorting by code keeps equal codes next to each other, which
                            // BuildCriteriaList relies on to spot duplicates.
                            attributeCollection.SetOrderBy("Code", OrderByDirection.Ascending);

                            result += attributeCollection.Load();
                            if (result.IsSuccess)
                            {
                                result += BuildCriteriaList(attributeCollection, "AttributeTypeKey", "Code", "RoadwayType.RoadwayType", ref itemList);
                            }
                            break;
                        }
                    case "element":
                        {
                            IElementTypeCollection elementCollection = (IElementTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
                            if (roadwayTypeKey != -1)
                            {
                                elementCollection.RoadwayType = roadwayTypeKey;
                            }

                            elementCollection.SetOrderBy("Code", OrderByDirection.Ascending);

                            result += elementCollection.Load();
                            if (result.IsSuccess)
                            {
                                result += BuildCriteriaList(elementCollection, "ElementKey", "Code", "RoadwayType.RoadwayType", ref itemList);
                            }
                            break;
                        }
                    case "lane":
                        {
                            ILaneTypeCollection laneCollection = (ILaneTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
                            if (roadwayTypeKey != -1)
                            {
                                laneCollection.RoadwayType = roadwayTypeKey;
                            }

                            laneCollection.SetOrderBy("Code", OrderByDirection.Ascending);

                            result += laneCollection.Load();
                            if (result.IsSuccess)
                            {
                                result += BuildCriteriaList(laneCollection, "LaneKey", "Code", "RoadwayType.RoadwayType", ref itemList);
                            }
                            break;
                        }
                    case "marking":
                        {
                            IMarkingTypeCollection markingCollection = (IMarkingTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");
                            if (roadwayTypeKey != -1)
                            {
                                markingCollection.RoadwayType = roadwayTypeKey;
                            }

                            markingCollection.SetOrderBy("Code", OrderByDirection.Ascending);

                            result += markingCollection.Load();
                            if (result.IsSuccess)
                            {
                                result += BuildCriteriaList(markingCollection, "MarkingKey", "Code", "RoadwayType.RoadwayType", ref itemList);
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                // load type, even if reload droplist is false to avoid jscript errors
                this.SetControlValueContaining(featTypeDDB_ID, "-1");

                // The target is the decorated name of the group's SearchCombo_ feature control.
                // itemList is read two entries at a time, label then key, so it must hold whole
                // pairs, which BuildCriteriaList and the asset branch always add.
                CmdSetDropDownBoxSelections cmd = new CmdSetDropDownBoxSelections(GetDecoratedName2("SearchCombo_" + featTypeDDB_ID));
                
                cmd.AddSelection("-None-", "-1");
                for (int ii = 0; ii < itemList.Count; ii = ii + 2)
                {
                    cmd.AddSelection((string)itemList[ii], ((int)itemList[ii + 1]).ToString());
                }
                this.Page.AddCommand(cmd);

                // A new category always starts with the general editor; OnSelectFeatureType may
                // swap in the date or number editor once a type is picked.
                this.SwapCriteriaGeneral(CritNumber);
            }

            return result;
        }
        /// <summary>
        /// Entry points for each group's category dropdown; each passes its own control IDs and
        /// group number.
        /// </summary>
        public Result OnSelectCriteria1Type()
        {
            return OnSelectCriteriaType("ddbCriteria1Type", "ddbFeatureType1", "1");
        }

        public Result OnSelectCriteria2Type()
        {
            return OnSelectCriteriaType("ddbCriteria2Type", "ddbFeatureType2", "2");
        }

        public Result OnSelectCriteria3Type()
        {
            return OnSelectCriteriaType("ddbCriteria3Type", "ddbFeatureType3", "3");
        }

        public Result OnSelectCriteria4Type()
        {
            return OnSelectCriteriaType("ddbCriteria4Type", "ddbFeatureType4", "4");
        }

        /// <summary>
        /// Entry points for each group's feature type dropdown, wired the same way as the category
        /// handlers.
        /// </summary>
        public Result OnSelectFeature1Type()
        {
            return OnSelectFeatureType("ddbCriteria1Type", "ddbFeatureType1", "1");
        }

        public Result OnSelectFeature2Type()
        {
            return OnSelectFeatureType("ddbCriteria2Type", "ddbFeatureType2", "2");
        }

        public Result OnSelectFeature3Type()
        {
            return OnSelectFeatureType("ddbCriteria3Type", "ddbFeatureType3", "3");
        }

        public Result OnSelectFeature4Type()
        {
            return OnSelectFeatureType("ddbCriteria4Type", "ddbFeatureType4", "4");
        }

        /// <summary>
        /// Acts only for the attribute category: loads the chosen attribute type and swaps the
        /// group's editor to the date range, number range or general editor to match its data type.
        /// The -None- choice (-1) or an empty value falls back to the general editor; other
        /// categories change nothing here.
        /// </summary>
        protected Result OnSelectFeatureType(string featCategoryDDB_ID, string featTypeDDB_ID, string CritNumber)
        {
            Result result = Result.Success;

            string strType = (string)this.GetControlValueContaining(featCategoryDDB_ID);
            if (strType == null)
			{
				DropDownBox ddb = (DropDownBox)this.FindControl(GetDecoratedName2("SearchCombo_" + featCategoryDDB_ID));
				strType = ddb.SelectedValue;
			}
			if ((strType.Length > 0) && (strType.ToLower().CompareTo("attribute") == 0))
            {
                string strFType = (string)this.GetControlValueContaining(featTypeDDB_ID);

                if (strFType.Length > 0)
                {
                    int intFType = Converter.CastToInt(strFType);

                    // -1 is None
                    if (intFType != -1)
                    {
                        IAttributeType attributeType = (IAttributeType)this.NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
                        if (attributeType != null)
                        {
                            attributeType.AttributeTypeKey = intFType;
                            result = attributeType.LoadByKey();

                            if (attributeType.AttributeType.ToUpper() == "DATE")
                            {
                                this.SwapCriteriaDate(CritNumber);
                            }
                            else if (attributeType.AttributeType.ToUpper() == "NUMBER")
                            {
                                this.SwapCriteriaNumber(CritNumber);
                            }
                            else
                            {
                                this.SwapCriteriaGeneral(CritNumber);
                            }
                        }
                    }
                    else
                    {
                        this.SwapCriteriaGeneral(CritNumber);
                    }
                }
                else
                {
                    this.SwapCriteriaGeneral(CritNumber);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads CriteriaGeneral.ascx into the placeholder recorded under "uccCrit" plus the group
        /// number, then renames its ebCrit editor, e.g. to "ebCrit3", so AddSearchCritera and
        /// GetRoadwaySegments read the right group's value.
        /// </summary>
        private void SwapCriteriaGeneral(string CritNumber)
        {
            // ToString is called on the state value, so the placeholder name has to be in state;
            // SetDefaultAssetCriteriaParameters stores it.
            string newLocation = this.GetStateValue("uccCrit" + CritNumber).ToString();
            if (newLocation != null && newLocation != "")
			{
                this.SwapView(newLocation, PagePath + "/CriteriaGeneral.ascx");

                EditBox ebCrit = (EditBox)this.FindControl("ebCrit");
                if (ebCrit != null)
                    ebCrit.ID = ebCrit.ID + CritNumber;
            }
        }

        /// <summary>
        /// Same swap with CriteriaNumber.ascx; the range control and its two editors get the group
        /// number appended, and AddAttributeCriteria later reads "srNumber" plus that number.
        /// </summary>
        private void SwapCriteriaNumber(string CritNumber)
        {
            string newLocation = this.GetStateValue("uccCrit" + CritNumber).ToString();
            if (newLocation != null && newLocation != "")
			{
                this.SwapView(newLocation, PagePath + "/CriteriaNumber.ascx");

                SearchRange cp = (Welririx.UI.Web.Controls.SearchRange)this.FindControl("srNumber");
                if (cp != null)
                    cp.ID = cp.ID + CritNumber;

                EditBox textNumFrom = (EditBox)this.FindControl("ebFromNum");
                if (textNumFrom != null)
                    textNumFrom.ID = textNumFrom.ID + CritNumber;

                EditBox textNumTo = (EditBox)this.FindControl("ebToNum");
                if (textNumTo != null)
                    textNumTo.ID = textNumTo.ID + CritNumber;
            }
        }

        /// <summary>
        /// Date version of the swap: CriteriaDate.ascx, whose "srDate" control plus the group
        /// number is what AddAttributeCriteria reads.
        /// </summary>
        private void SwapCriteriaDate(string CritNumber)
        {
            string newLocation = this.GetStateValue("uccCrit" + CritNumber).ToString();
            if (newLocation != null && newLocation != "")
            {
                this.SwapView(newLocation, PagePath + "/CriteriaDate.ascx");

                SearchRange cp = (Welririx.UI.Web.Controls.SearchRange)this.FindControl("srDate");
                if (cp != null)
                    cp.ID = cp.ID + CritNumber;

                EditBox textDateFrom = (EditBox)this.FindControl("ebFromDate");
                if (textDateFrom != null)
                    textDateFrom.ID = textDateFrom.ID + CritNumber;

                EditBox textDateTo = (EditBox)this.FindControl("ebToDate");
                if (textDateTo != null)
                    textDateTo.ID = textDateTo.ID + CritNumber;
            }
        }

        /// <summary>
        /// Reads the distance range and converts both ends to feet on the given roadway (1, none,
        /// counts from where the distance marker is placed). A zero entry is treated as no bound
        /// and stays 0 without conversion.
        /// </summary>
        private Result GetSegmentFromToDistance(int rwKey, out double fromFt, out double toFt)
        {
            Result result = Result.Success;

            // The casts need the distance controls to yield a boxed double and the unit controls a
            // string; the unit strings are the dropdown values built in InitialLoad.
            double fromUOMNum = (double)this.GetControlValueContaining("RWlineageFrom");
            double toUOMNum = (double)this.GetControlValueContaining("RWlineageTo");
            string fromUOM = (string)this.GetControlValueContaining("ddbLineageFromUOM");
            string toUOM = (string)this.GetControlValueContaining("ddbLineageToUOM");
            // if not zero then there was a from value typed in
            if (fromUOMNum == 0.0d)
            {
                fromFt = 0.0d;
            }
            else
            {
                result += this.GetFeet(rwKey, fromUOMNum, fromUOM, out fromFt);
            }
            if (toUOMNum == 0.0d)
            {
                toFt = 0.0d;
            }
            else
            {
                result += this.GetFeet(rwKey, toUOMNum, toUOM, out toFt);
            }

            return result;
        }

        /// <summary>
        /// Builds the roadway search: an optional roadway type filter, a minimum roadway length
        /// from the start distance, one subquery per filled criteria group, and an active or
        /// expired filter from the status control, then runs it through
        /// PerformSearchAddingWhereOps. Segment splitting happens later, in LoadGridData.
        /// </summary>
        public override Result PerformSearch()
        {
            Result result = Result.Success;

            DBOperativeCollection dbos = new DBOperativeCollection();

            int roadwayType = (int)this.GetStateValue("RoadwayType");
            if (roadwayType != -1)
            {
                dbos.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Roadway.RoadwayDefinition.RoadwayTypeKey", roadwayType));
            }

            double fromFt;
            double toFt;
            // The query spans every roadway, so it takes no roadway for the conversion.
            result += this.GetSegmentFromToDistance(1, out fromFt, out toFt);

            // Only the start bound is applied to the roadway itself, as RoadwayLengthInFeet >=
            // fromFt, so roadways too short to reach the start are left out; toFt is passed as 0
            // and adds nothing here. A 300 foot roadway is dropped when the search starts at 500
            // feet.
            result += this.AddRoadwayFromToDistanceCriteria(ref dbos, BaseLookupRoadwayApplet.m_ASSET, "RoadwayLengthInFeet", "RoadwayLengthInFeet", fromFt, 0.0d);
            // Both bounds reach the criteria subqueries, where each feature must overlap the from
            // to range.
            result += AddSearchCritera(ref dbos, fromFt, toFt);

            // Look at the Active/Expired control to see what asset state is being searched for.

            string statusControlID = GetDecoratedName("ddbStatus");
            string statusValue = this.GetControlValue(statusControlID).ToString();
            
            // "ACTIVE" adds the base expire operative on Roadway.ExpireDateTime; "EXPIRED" keeps
            // roadways whose expire time is before today. Any other status value adds no expiry
            // filter.
            if (statusValue.ToUpper().Equals("ACTIVE"))
            {
                // Add query for non-expired assets.
                result += AddExpireOperative(dbos, "AssetManagement.Roadway", BaseLookupRoadwayApplet.m_ASSET, "ExpireDateTime");
            }
            else if (statusValue.ToUpper().Equals("EXPIRED"))
            {
                // Add query for expired assets.
                dbos.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Roadway.ExpireDateTime", ComparisonOperator.LessThan, ServerApplication.GetDateToday()));
            }
            // Show the grid if we can.

            if (this.ParentDelegate == null)
            {
                // Switches the page to the List tab only when this applet has no parent delegate.
                this.Page.AddCommand(new CmdSetCurrentTab("_ctl0_gdSearchTabPane", "List"));
            }

            this.MaxRecords = 0;

            result += this.PerformSearchAddingWhereOps(dbos);

            return result;
        }

        /// <summary>
        /// Maps each roadway grid column ID to its index in the given grid state; Dictionary.Add
        /// would throw on a repeated key, which the six distinct constants avoid.
        /// </summary>
        private Dictionary<String, int> LoadDefaultWelririxColumnIndiciesDictionary(GridState gd)
        {
            Dictionary<String, int> dict = new Dictionary<String, int>();
            dict.Add(COLUMN_ROADWAYID, gd.GetColumnIndex(COLUMN_ROADWAYID, false));
            dict.Add(COLUMN_ROADWAYKEY, gd.GetColumnIndex(COLUMN_ROADWAYKEY, false));
            dict.Add(COLUMN_ROADWAYDESC, gd.GetColumnIndex(COLUMN_ROADWAYDESC, false));
            dict.Add(COLUMN_ROADWAYLENGTH, gd.GetColumnIndex(COLUMN_ROADWAYLENGTH, false));
            dict.Add(COLUMN_VERSION, gd.GetColumnIndex(COLUMN_VERSION, false));
            dict.Add(COLUMN_ISCURRENT, gd.GetColumnIndex(COLUMN_ISCURRENT, false));
            return dict;
        }

        /// <summary>
        /// Fills the grid from the search results. For each roadway row the distance range is
        /// recomputed with that roadway's key, since marker-based units convert per roadway; the
        /// end is clamped to the roadway length and both ends are converted to the display units.
        /// With the segment box checked the roadway is split into one grid row per matching
        /// stretch; otherwise it gets one row for the whole range.
        /// </summary>
        protected override Result LoadGridData(DataTablePager table, GridState gdState)
        {
            Result result = Result.Success;

            // The checkbox value is read as text and converted, so the control has to return a
            // non-null value.
            bool showSegment = Welririx.Core.Converter.StringToBoolean(this.GetControlValueContaining("cbSegment").ToString());

            gdState.ClearData();

            int comp_key;
            double startingSegmentFt = 0.0d;
            double endingSegmentFt;
            double endingFt;
            string id;
            string description;
            bool IsCurrent;
            Int16 Version = 0;
            foreach (DataRow row in table.Rows)
            {
                comp_key = Converter.CastToInt(row["COMPKEY"]);
                result += GetSegmentFromToDistance(comp_key, out startingSegmentFt, out endingSegmentFt);
                id = Converter.CastToString(row["UNITID"]);
                description = Converter.CastToString(row["UNITDESC"]);
                endingFt = Converter.CastToDouble(row["RWLENFT"]);
                Version = Converter.ConvertToInt16(row["VERSION"]);
                IsCurrent = Converter.StringToBoolean(row["ISCURRENT"].ToString());

                // An empty end (0) means the whole roadway, and an end past the roadway is clamped
                // to it. With a 1000 foot roadway, an end of 0 or 1500 becomes 1000 while 600
                // stays 600.
                double rowEndingFt = endingSegmentFt;
                if (rowEndingFt == 0.0d)
                {
                    rowEndingFt = endingFt;
                }
                else if (rowEndingFt > endingFt)
                {
                    rowEndingFt = endingFt;
                }

                double startingValue;
                double endingValue;
                string fromUOM = (string)this.GetControlValueContaining("ddbLineageFromUOM");
                string toUOM = (string)this.GetControlValueContaining("ddbLineageToUOM");

                // The start uses the from unit and the end the to unit, since the two dropdowns
                // can differ; a failed conversion skips the row.
                result += ConvertFeetToUOM(comp_key, startingSegmentFt, fromUOM, out startingValue);
                if (result.IsSuccess)
                {
                    result += ConvertFeetToUOM(comp_key, rowEndingFt, toUOM, out endingValue);
                    if (result.IsSuccess)
                    {
                        // if true then break down segments using criteria
                        if (showSegment)
                        {
                            ArrayList criteriaSegments;
                            result += GetRoadwaySegments(out criteriaSegments, startingSegmentFt, rowEndingFt, comp_key);
                            foreach (RoadwaySegment tempSegment in criteriaSegments)
                            {
                                // add them to the data grid row
                                string gridKey = gdState.AddRow();
                                double uomBoundry;
                                // Each segment's own start and end are converted for display, the
                                // start into uomBoundry and the end reusing endingValue.
                                ConvertFeetToUOM(comp_key, tempSegment.startingPoint, fromUOM, out uomBoundry);
                                ConvertFeetToUOM(comp_key, tempSegment.endingPoint, toUOM, out endingValue);

                                gdState.SetCellData(gridKey, COLUMN_ROADWAYKEY, comp_key);
                                gdState.SetCellData(gridKey, COLUMN_ROADWAYID, id);
                                gdState.SetCellData(gridKey, COLUMN_ROADWAYDESC, description);
                                // Display values are formatted with four decimals, while fromFt
                                // and toFt keep the raw feet.
                                gdState.SetCellData(gridKey, "segStart", uomBoundry.ToString("0.0000"));
                                gdState.SetCellData(gridKey, "segEnd", endingValue.ToString("0.0000"));
                                gdState.SetCellData(gridKey, "fromFt", tempSegment.startingPoint);
                                gdState.SetCellData(gridKey, "toFt", tempSegment.endingPoint);
                                gdState.SetCellData(gridKey, COLUMN_VERSION, Version);
                                gdState.SetCellData(gridKey, COLUMN_ISCURRENT, IsCurrent);
                            }
                        }
                        else
                        {
                            string gridKey = gdState.AddRow();


                            gdState.SetCellData(gridKey, COLUMN_ROADWAYKEY, comp_key);
                            gdState.SetCellData(gridKey, COLUMN_ROADWAYID, id);
                            gdState.SetCellData(gridKey, COLUMN_ROADWAYDESC, description);
                            gdState.SetCellData(gridKey, "segStart", startingValue.ToString("0.0000"));
                            gdState.SetCellData(gridKey, "segEnd", endingValue.ToString("0.0000"));
                            gdState.SetCellData(gridKey, "fromFt", startingSegmentFt);
                            gdState.SetCellData(gridKey, "toFt", rowEndingFt);
                            gdState.SetCellData(gridKey, COLUMN_VERSION, Version);
                            gdState.SetCellData(gridKey, COLUMN_ISCURRENT, IsCurrent);
                        }
                    }
                }
            }

            return result;

        }

        #endregion

        public override Welririx.Core.Result DefaultCloseRule()
        {
            // Closes the applet.
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            result += base.CloseView();
            return result;
        }
    } // Class
} // Namespace
