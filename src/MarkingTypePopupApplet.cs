/*
 * Drives a modal popup in which the user picks a marking type from a tree grouped by roadway type.
 * SetDefaultValues registers a roadway type, a marking type and a marking type collection in
 * CompList under the three bo_ keys, and the later handlers read and replace those entries.
 * Expanding the root lists roadway types, expanding a roadway type lists its marking types, and
 * clicking a roadway type node reloads the grid panel. SelectMarkingTypeFromPopup closes the popup
 * with the chosen marking key, or shows a localized hint when a non-leaf node is picked. Node IDs
 * take the form prefix.key, and every handler splits them at the first dot.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;



namespace
	Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// 	This class represents a 
	/// 	visual applet for processing user
	/// 	actions and defining the page layout.
	/// </summary>
	public class
		MarkingTypePopupApplet
			:
		ChildVisualApplet
	{
		#region Constants

		/// <summary>
		/// Keys under which components sit in CompList; bo_mkType and bo_RwType also serve as the
		/// prefixes the handlers test node IDs against, so they must stay equal to the literal
		/// prefixes used when nodes are built in LoadChildNodes and LoadRWTypeNode.
		/// </summary>
		protected const string bo_mkType			= "MarkingType";
		protected const string bo_mkTypeCol			= "MarkingTypeCollection";
		protected const string bo_RwType			= "RoadwayType";
		private const string IDC_MARKINGTYPE_TREE	= "Tree1";

		#endregion

		#region Properties

		/// <summary>
		/// 	The URL for the first page of
		/// 	this applet.
		/// </summary>
		protected override string 
		PageUrl
		{
			get
			{
				return PagePath + "/MarkingTypePopup.aspx";
			}
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Both InitView overloads open the same page as a 790 by 461 modal window titled Marking
		/// Type.
		/// </summary>
		public override Result 
		InitView(
			object			key
			)
		{
			return OpenModalWindow( PageUrl, 790, 461, "Marking Type" );
		}

		public override Result
		InitView()
		{
			return OpenModalWindow( PageUrl, 790, 461, "Marking Type" );
		}

		protected override Result 
		SetDefaultValues()
		{
			Result oR = base.SetDefaultValues();

			// Components are added only when the base defaults succeed, and the base result is
			// returned as it came.
			if ( oR.IsSuccess )
			{
				//NOTE ADD COMPONENT
				IRoadwayType oRoadwayType = (IRoadwayType)NewComponent( "Welririx.AssetManagement.Roadway.RoadwayType" );
				// The roadway type starts with AutoLoad off and recursive collection processing
				// on; UpdateInfoPanel may later replace it with one loaded by key.
				oRoadwayType.AutoLoad = false;
				oRoadwayType.ProcessCollectionsRecursively = true;
				CompList.Add( oRoadwayType , bo_RwType );

				IMarkingType oMType = (IMarkingType)NewComponent( "Welririx.AssetManagement.Roadway.MarkingType" );
				CompList.Add( oMType , bo_mkType );

				IMarkingTypeCollection oMTypeCol = (IMarkingTypeCollection)NewComponent( "Welririx.AssetManagement.Roadway.MarkingTypeCollection" );
				CompList.Add( oMTypeCol , bo_mkTypeCol );
			}

			return oR;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handler for a tree node click: reads the tree selection and refreshes the info panel for
		/// the clicked node ID; with no selection nothing happens, and any exception is shown in an
		/// error box.
		/// </summary>
		public void
		OnClickNodeRule()
		{
			try
			{
				//NOTE 
				//REFRESH THE GRID INFO PANEL AFTER YOU CLICK A NODE, IF WE HAVE DIFFERENT LEVEL
				//THEN WE SHOULD USE NODENAME TO DISTINGUISH THEM
				TreeSelectionState oSelState = GetControlValue("Tree1") as TreeSelectionState;
				if ( oSelState != null )
				{
					UpdateInfoPanel(oSelState.ActionNodeId);
				}
			}
			catch ( System.Exception e )
			{
				OpenErrorBox( e );
			}
		}

		/// <summary>
		/// Handler for the popup's select action: a MarkingType node closes the popup and passes
		/// the marking key back, while a root or roadway type node shows a localized message and
		/// leaves the popup open.
		/// </summary>
		public Result
		SelectMarkingTypeFromPopup( params object[] Val )
		{	
			Result	oResult = Result.Success;

			//NOTE DETERMINE WHICH NODE(MARKINGTYPE) HAS BEEN CHOOSEN AND CLOSE THE POPUP AND PASS THE PARAMETER
			
			TreeSelectionState oSelState = GetControlValue("Tree1") as TreeSelectionState;
			if ( oSelState != null )
			{
				// Node IDs such as MarkingType.12 are leaves; the text after the first dot, 12, is
				// parsed as the key, set on the MarkingType component in CompList and passed to
				// CloseModalView. A suffix that is not an integer makes int.Parse throw, and this
				// method has no catch.
				if ( oSelState.ActionNodeId.IndexOf( bo_mkType ) == 0 )
				{
					//NOTE WHEN IT IS A LEAF NODE: MARKINGTYPE
					int iMTypeKey = int.Parse( oSelState.ActionNodeId.Substring( oSelState.ActionNodeId.IndexOf(".") + 1 ) );
					IMarkingType oMType = (IMarkingType)CompList.GetByID( bo_mkType );
					oMType.MarkingKey = iMTypeKey;

					this.CloseModalView(iMTypeKey);
				}
				else if ( oSelState.ActionNodeId.IndexOf( "Root" ) == 0 )
				{
					// A new Roadway component is created here only to be passed to LoadLocalString
					// together with the string name.
					IRoadway oRoadway = (IRoadway)NewComponent( "Welririx.AssetManagement.Roadway.Roadway" );
					string m = "";
					ServerApplication.Strings.LoadLocalString( ref m , oRoadway , "SelectMarkingTypeDefinition" , null );
					OpenMessageBox( m );
				}
				else if ( oSelState.ActionNodeId.IndexOf( bo_RwType ) == 0 )
				{
					// For RoadwayType.5 the suffix 5 is passed, as text, as the single argument of
					// the localized SelectMarkingDefinition message.
					string sRDType = oSelState.ActionNodeId.Substring( oSelState.ActionNodeId.IndexOf(".") + 1 );
					IRoadway oRoadway = (IRoadway)NewComponent( "Welririx.AssetManagement.Roadway.Roadway" );
					string m = "";
					string[] strArray = {sRDType};
					ServerApplication.Strings.LoadLocalString( ref m , oRoadway , "SelectMarkingDefinition" , strArray );
					OpenMessageBox( m );
				}
			}

			return  oResult;
		}
		#endregion

		#region private methods

		/// <summary>
		/// Acts only on node IDs starting with RoadwayType; others are ignored. The roadway type in
		/// CompList is reused when its key matches the clicked key and otherwise removed and
		/// replaced by one loaded by ID, so ShowTaskGrid reads the roadway type last clicked.
		/// Errors, including a non-numeric key, open an error box.
		/// </summary>
		private void UpdateInfoPanel( string sNodeId )
		{
			Result oResult = Result.NoDataFound;

			try
			{
				//NOTE UPDATE INFOPANEL WHEN DIFFERENT NODE IS SELECTED
				if ( sNodeId.IndexOf( bo_RwType ) == 0 )
				{
					//roadway Type node
					int iRdTypeKey = int.Parse( sNodeId.Substring( sNodeId.IndexOf(".") + 1 ) );
					IRoadwayType oRDType = null;

					IRoadwayType oCompRDType = (IRoadwayType)CompList.GetByID( bo_RwType );
					if ( oCompRDType != null )
					{
						if( oCompRDType.RoadwayTypeKey != iRdTypeKey )
						{
							CompList.Remove( oCompRDType , bo_RwType );

							oRDType = (IRoadwayType)NewComponent( "Welririx.AssetManagement.Roadway.RoadwayType" );
							oRDType.RoadwayTypeKey = iRdTypeKey;
							oRDType.LoadByID();
							CompList.Add( oRDType , bo_RwType );							
						}
						else
						{
							oRDType = oCompRDType;
						}
					}
					else
					{
						oRDType = (IRoadwayType)NewComponent( "Welririx.AssetManagement.Roadway.RoadwayType" );
						oRDType.RoadwayTypeKey = iRdTypeKey;
						oRDType.LoadByID();
						CompList.Add( oRDType , bo_RwType );						
					}

					//Marking Type List Grid
					ShowTaskGrid();					
				}
			}
			catch ( System.Exception e )
			{
				OpenErrorBox( e );
			}
		}

		/// <summary>
		/// Expects a roadway type under bo_RwType, which UpdateInfoPanel puts there before calling.
		/// Loads that type's marking types, puts the new collection under bo_mkTypeCol in place of
		/// any old one, and then loads MarkingGrid.ascx into UserControlContainer1.
		/// </summary>
		private void ShowTaskGrid()
		{
			Result	oResult = Result.NoDataFound;

			IMarkingTypeCollection oMTypeCol = (IMarkingTypeCollection)NewComponent( "Welririx.AssetManagement.Roadway.MarkingTypeCollection" );
			IRoadwayType oRDType = (IRoadwayType)CompList.GetByID( bo_RwType );
			oMTypeCol.RoadwayType = oRDType.RoadwayTypeKey;
			oMTypeCol.Load();

			IMarkingTypeCollection oMTypeCol2 = (IMarkingTypeCollection)CompList.GetByID( bo_mkTypeCol );
			if ( oMTypeCol2 != null )
			{
				CompList.Remove( oMTypeCol2 , bo_mkTypeCol );
			}
			CompList.Add( oMTypeCol , bo_mkTypeCol );

			this.SwapView("UserControlContainer1", this.PagePath +"/MarkingGrid.ascx");
		}
		#endregion
		/// <summary>
		/// 	Called when a tree node needs
		/// 	to retrieve children.
		/// </summary>
		public void 
		LoadChildrenRule()
		{
			// Handler for tree expansion: loads children for the node being expanded and shows an
			// error box when LoadChildNodes returns a failed result; a thrown exception is also
			// shown in an error box.
			Result oResult = Result.Success;

			try
			{
				//NOTE LOAD THE CHILD NODES ONCE A NODE IS CLICKED
				TreeSelectionState oSelState = GetControlValue("Tree1") as TreeSelectionState;
				if ( oSelState != null )
				{
					oResult = LoadChildNodes(oSelState.ActionNodeId);
					if ( oResult.HasFailed )
					{
						OpenErrorBox( oResult );
					}
				}
			}
			catch ( System.Exception e )
			{
				OpenErrorBox( e );
			}
		}

		/// <summary>
		/// Queues tree commands on the page rather than building nodes directly. The root gets one
		/// node per roadway type, but only for types with at least one marking type whose Code is
		/// non-empty; a RoadwayType.key node is handed to LoadRWTypeNode. Returns the result of
		/// loading the roadway type list for the root and NoDataFound for other nodes; exceptions
		/// go to an error box instead of the result.
		/// </summary>
		private Result LoadChildNodes( string sNodeId )
		{
			Result oResult = Result.NoDataFound;

			try
			{
				//NOTE RESET THIS NODE
				Page.AddCommand(new CmdResetNode("Tree1", sNodeId));

				if ( sNodeId.IndexOf( "Root" ) == 0 )
				{
					//NOTE MAKE SURE IT HAS CHIELDREN UNDER ROADWAY TYPE
					string sNodeName;
					string sDisplay;

					IRoadwayTypeCollection oRWTypeList = (IRoadwayTypeCollection)NewComponent( "Welririx.AssetManagement.Roadway.RoadwayTypeCollection" );
					if( oRWTypeList != null )
					{
						int iTemp = 0;
						oRWTypeList.RoadwayTypeKey = 0;
						oResult = oRWTypeList.Load(true);
						if(oResult.IsSuccess)
						{
							//roadwaytype list
							foreach(IRoadwayType oRoadType in oRWTypeList)
							{
								// Node ID RoadwayType.key, for example RoadwayType.3, which
								// LoadChildNodes and UpdateInfoPanel later split at the dot.
								sNodeName = bo_RwType + '.' + oRoadType.RoadwayTypeKey.ToString();//roadType.[key]
								sDisplay  = oRoadType.RoadwayType;
								IMarkingTypeCollection oMTypeCol = (IMarkingTypeCollection)NewComponent( "Welririx.AssetManagement.Roadway.MarkingTypeCollection" );
								oMTypeCol.RoadwayType = oRoadType.RoadwayTypeKey;
								oMTypeCol.Load();
								//only roadway types that have at least one marking type with a code are shown
								foreach(IMarkingType oMarkingType in oMTypeCol)
								{
									if((oMarkingType.Code).Length>0)
									{
										// Stops at the first marking type with a non-empty code,
										// so iTemp is 1 when one exists and a type whose codes are
										// all empty gets no node.
										iTemp++;
										break;
									}
								}
								if(iTemp>0)
								{
									//marking list for roadway type
									MenuCommandCollection oList = new MenuCommandCollection();
									CmdAddTreeContextMenuCommands oTreeContextMenuCommand = new CmdAddTreeContextMenuCommands("Tree1", sNodeName, true, oList);

									// The tree node is queued first, then an empty context-menu
									// command list for it.
									Page.AddCommand(new CmdAddTreeNode("Tree1", sNodeId, sNodeName, sDisplay, "none"));
									Page.AddCommand(oTreeContextMenuCommand);
									// Reset so the next roadway type starts counting from zero.
									iTemp = 0;
								}

							}

						}
					}

				}
				else if ( sNodeId.IndexOf( bo_RwType + "." ) == 0 )
				{
					//Roadway Type detected navigate to marking listing
					LoadRWTypeNode( sNodeId , sNodeId.Substring( sNodeId.IndexOf(".") + 1 ) );
				}
			}
			catch ( System.Exception e )
			{
				OpenErrorBox( e );
			}

			return oResult;
		}

		/// <summary>
		/// Lists the marking types of one roadway type as leaf nodes MarkingType.key labelled with
		/// their Code, skipping those with an empty Code, the same filter LoadChildNodes applies at
		/// the root. A non-numeric RdTypeKey throws from int.Parse into the caller's catch.
		/// </summary>
		private void LoadRWTypeNode( string sNodeId , string RdTypeKey)
		{

			Result oResult				= Result.NoDataFound;

			if ( sNodeId.IndexOf( "RoadwayType" + "." ) == 0 )
			{
				//NOTE RESET THIS NODE
				Page.AddCommand(new CmdResetNode("Tree1", sNodeId));



				//NOTE MAKE SURE IT HAS CHIELDREN UNDER Marking TYPE
				string sNodeName;
				string sDisplay;

				IMarkingTypeCollection oMTypeCol		= (IMarkingTypeCollection)NewComponent( "Welririx.AssetManagement.Roadway.MarkingTypeCollection" );
				oMTypeCol.RoadwayType					= int.Parse(RdTypeKey);
				oMTypeCol.Load();
				foreach ( IMarkingType oMType in oMTypeCol )
				{
					sNodeName				= "MarkingType" + '.' + oMType.MarkingKey.ToString();//marking type key
					sDisplay				= oMType.Code;
					if((oMType.Code).Length>0)
					{
						MenuCommandCollection oList = new MenuCommandCollection();
						CmdAddTreeContextMenuCommands oTreeContextMenuCommand = new CmdAddTreeContextMenuCommands("Tree1", sNodeName, true, oList);

						Page.AddCommand(new CmdAddTreeNode("Tree1", sNodeId, sNodeName, sDisplay, "none"));
						Page.AddCommand(oTreeContextMenuCommand);
					}
				}


			}

		}
	}
}
