/*
 * Shows a modal list of the distinct detail page names already assigned to feature types of one
 * category (asset, attribute, element, lane or marking) and returns the chosen name split into two
 * parts. InitView(featCat) saves the category in state and opens the DetailsPopup page.
 * InitialLoad then runs LoadDetailType, which queries that category's DetailPage column and fills
 * DetailTypeGrid. OnSelect and OnGridSelect read the first selected row and close the window with
 * a three-item array. DetailPageApplet opens this applet for its "select a page" option and joins
 * the two returned parts back together with a dot.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.ServerApplication;
using Welririx.Core.Attributes;
using Welririx.UI.Web;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;

namespace Welririx.AssetManagement.Roadway
{
	public class DetailsPopupApplet : ChildVisualApplet
	{
        #region Constants Creation
        protected override string PageUrl
        {
            get
            {
                // The InitView overloads open this URL, either directly or by delegating.
                return PagePath + "/DetailsPopup.aspx";
            }
        }
        private const string POPUPTITLE = "Details Pages";

        #endregion

        #region Local Creation

        const string m_DETAIL = "DetailsPages";
        #endregion

        public DetailsPopupApplet()
		{
		}

        /// <summary>
        /// Determines whether the Ok button is displayed and what its behaviour should be.
        /// </summary>
        protected bool RestrictResults
        {
            set
            {
                this.SaveStateValue("RestrictResults", value);
            }
            get
            {
                // The null test comes first because only the three-argument InitView saves this
                // value; unboxing a missing value to bool would throw, so the flag reads as false
                // by default.
                return
                    this.GetStateValue("RestrictResults") != null
                    && (bool)this.GetStateValue("RestrictResults");
            }
        }

        #region Override Methods
        /// <summary>
        /// Default all required variables.
        /// </summary>
        /// 
        protected override Result SetDefaultValues()
        {
            return base.SetDefaultValues();
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // Both keys are written by InitView, so clearing them here keeps a later open of this
            // applet from reading an earlier category.
            this.ClearStateValue("RestrictResults");
            this.ClearStateValue("featCat");
        }

        /// <summary>
        /// This overload saves no featCat, so LoadDetailType leaves the grid empty.
        /// </summary>
        public override Result InitView()
        {
            Result myResult = Result.Success;
            try
            {
                // Uses the same size and title as the one-argument overload, so both open the same
                // window.
                myResult = OpenModalWindow(this.PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return myResult;
        }

        public Result InitView(string featCat)
        {
            Result myResult = Result.Success;
            try
            {
                // The category must be in state before the window opens, because InitialLoad reads
                // it from state when the page loads.
                this.SaveStateValue("featCat", featCat);
                myResult = OpenModalWindow(this.PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return myResult;
        }

        public Result InitView(string featCat, bool restrictResults)
        {
            // The flag is saved before delegating, so it is already in state when the window
            // loads.
            RestrictResults = restrictResults;
            return this.InitView(featCat);
        }

        protected override Result InitialLoad()
        {
            Result myResult = Result.Success;

            // The base load runs first and the grid load second; their results are combined with
            // +=.
            myResult += base.InitialLoad();

            myResult += LoadDetailType();

            return myResult;
        }
        #endregion
        public Result OnSelect()
        {
            //No error checking for fields in this case

            object[] myData = new object[3] { "", "", 1 };

            // myData holds the text before the last dot, the text after it, and the grid's
            // selected key. With no selected row it keeps "", "" and 1, which
            // SelectDetailPageClosed treats as no choice, so the window stays open.
            GridState gVal = (GridState) this.GetControlValue("DetailTypeGrid");

            if (gVal.SelectedRows.Count > 0)
            {
                string tmpVal = gVal.SelectedRows[0].Cells["DETAILPG"].Value.ToString();
                if (tmpVal.Length > 0)
                {
                    // For example, a cell holding "Folder.MyPage" gives "Folder" in item 0 and
                    // "MyPage" in item 1.
                    myData[0] = tmpVal.Substring(0, tmpVal.LastIndexOf('.'));
                    myData[1] = tmpVal.Substring(tmpVal.LastIndexOf('.') + 1);
                }
                // The selected key is stored even when the page cell is empty.
                myData[2] = gVal.SelectedKey;
            }

            return CloseModalView(myData);
        }

        /// <summary>
        /// Builds the same array as OnSelect, so any change to its layout must be made in both
        /// methods.
        /// </summary>
        public Result OnGridSelect()
        {
            //No error checking for fields in this case

            object[] myData = new object[3] { "", "", 1 };

            GridState gVal = (GridState) this.GetControlValue("DetailTypeGrid");

            if (gVal.SelectedRows.Count > 0)
            {
                string tmpVal = gVal.SelectedRows[0].Cells["DETAILPG"].Value.ToString();
                if (tmpVal.Length > 0)
                {
                    myData[0] = tmpVal.Substring(0, tmpVal.LastIndexOf('.'));
                    myData[1] = tmpVal.Substring(tmpVal.LastIndexOf('.') + 1);
                }
                myData[2] = gVal.SelectedKey;
            }
            return CloseModalView(myData);
        }

        private Result LoadDetailType()
        {
            Result myResult = Result.Success;
            DataSetPager pager = null;

            string featCat = (string)GetStateValue("featCat");
            // A null category, as left by the parameterless InitView, returns success without
            // querying, so the grid stays empty.
            if (featCat == null)
            {
                return myResult;
            }
            SqlBuilder sql = new SqlBuilder(CurrentUser.UserInfo.UsersDefaultProvider);

            sql.InitializeQuery();

            DBOperativeCollection whereCollection = new DBOperativeCollection();
            DBOperativeCollection selectCollection = new DBOperativeCollection();

            string dBind = "";
            // Each category maps to "Table.Column". The text before the dot is used as the table
            // name, and the whole value names the column.
            switch(featCat.ToLower())
            {
                case "asset":
                    dBind = "AssetType.DetailPage";
                    break;
                case "attribute":
                    dBind = "AttributeType.DetailPage";
                    break;
                case "element":
                    dBind = "ElementType.DetailPage";
                    break;
                case "lane":
                    dBind = "LaneType.DetailPage";
                    break;
                case "marking":
                    dBind = "MarkingType.DetailPage";
                    break;
            }


            if (dBind.Length > 0)
            {
                
                // A distinct selection of the one column means each page name appears once,
                // however many feature types share it.
                selectCollection.Add(new IDOperativeByCommonID("AssetManagement.Roadway", dBind));
                selectCollection.IsDistinctSelection = true;

                // Both the empty-string test and the IS NOT NULL test are needed, so feature types
                // with no page set are left out of the list.
                whereCollection.Add(new IDOperativeByCommonID("AssetManagement.Roadway", dBind, ComparisonOperator.NotEqual, ""));
                whereCollection.Add(new IDOperativeByCommonID("AssetManagement.Roadway", dBind, ComparisonOperator.IsNotNull, "null"));
            }

            if (whereCollection.Count > 0)
            {
                sql.SetAllSelectColumns(selectCollection);
                sql.SetAllWhereOperatives(whereCollection);
            }

            // For example, "LaneType.DetailPage" adds the table "LaneType"; the rows are then
            // sorted by page name.
            sql.AddTableToQuery("AssetManagement.Roadway", dBind.Substring(0, dBind.IndexOf(".")));
            sql.AddOrderBy("AssetManagement.Roadway", dBind);

            myResult = sql.ExecuteSql(ref pager);

            if (myResult.IsSuccess)
            {
                GridState grid = (GridState)GetControlValue("DetailTypeGrid");

                // Only the first table of the result is shown in the grid.
                if (pager.Tables.Count > 0)
                {
                    DataTablePager dPager = pager.Tables[0];
    
                    // The grid state from the control value is filled when it exists. Otherwise
                    // the Grid control itself is found and filled.
                    if (grid != null)
                    {
                        grid.AddData(dPager);
                    }
                    else if (grid == null)
                    {
                        Grid dataGrid = (Grid)FindControl("DetailTypeGrid");
                        if (dataGrid != null)
                        {
                            dataGrid.AddData(dPager);
                        }
                    }
                }
            }

            return myResult;
        }
    }
}
