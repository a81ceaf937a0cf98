/*
 * Runs a small modal popup in which the user chooses whether a roadway feature's reference point
 * is its start, middle or end. InitView opens the popup and stores the feature type and ID in
 * state; SelectRefPoint reads them back, loads the matching feature, and closes the popup with the
 * chosen distance and a short label. CleanUpStateSettings clears both state values. InitView must
 * run before SelectRefPoint, since SelectRefPoint parses the stored ID.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{

	public class
		RefPointSelectorApplet
		:
		Welririx.UI.Web.ChildVisualApplet
	{
		protected override string
		PageUrl
		{
			get
			{
				return PagePath + "/RefPointSelect.aspx";
			}
		}

		/// <summary>
		/// Clears the two values InitView saved, then runs the base cleanup.
		/// </summary>
		protected override void 
		CleanUpStateSettings()
		{
			ClearStateValue("featType");
			ClearStateValue("featID");
			base.CleanUpStateSettings();
		}
		#region Initialization

		/// <summary>
		/// The popup is opened before the state values are saved; featID is expected in the form
		/// prefix.key.
		/// </summary>
		public Result 
		InitView( string featType , string featID )
		{
			Result result = Result.Success;


			IRoadway								oRoadway				=	(IRoadway)NewComponent( "Welririx.AssetManagement.Roadway.Roadway" );
			string m = "";
			ServerApplication.Strings.LoadLocalString( ref m , oRoadway , "RefPointSelectorApplet_SetRefPoint" );
			OpenModalWindow( PageUrl, 240, 216, m );

			SaveStateValue("featType",featType);
			SaveStateValue("featID",featID);
			return result;
		}

		protected override Result 
		InitialLoad()
		{
			Result result = Result.Success;
			return result;
		}

		#endregion

		#region Event Handlers

		public Result 
		SelectRefPoint()
		{	
			Result	oResult = Result.Success;
			//NOTE DETERMINE WHICH RADIOBUTTON HAS BEEN CHOOSEN AND CLOSE THE POPUP AND PASS THE PARAMETER

			//NOTE determine the type of the item
			string featType			= (string)GetStateValue("featType");
			string featID			= (string)GetStateValue("featID");
			// For a featID of X.42 the text after the first dot gives featKey 42; a missing or
			// non-numeric key makes int.Parse throw.
			int    featKey			= int.Parse( featID.Substring( featID.IndexOf(".") + 1 ) );

			//NOTE used to display on refPoint message
			string featCtg			= "";

			//NOTE default value
			double dbFm				= 0.0;
			double	dbTo			= 0.0;
			double	dbRefPoint		= 0.0;
			double	dbSelected		= 0.0;

			// At most one of these blocks runs, since no prefix begins another; each loads its
			// feature by key and, when found, takes its range and a quoted label. With
			// FeetFromEntity 100 and FeetToEntity 250 the middle is 175. With no matching prefix
			// or no data, all distances stay 0.0 and the label stays empty.
			if ( featType.StartsWith( "AssetType." ) )
			{
				IRoadwayAsset oAsset = (IRoadwayAsset)NewComponent( "Welririx.AssetManagement.Roadway.RoadwayAsset" );
				oAsset.AttachedAssetKey = featKey;
				oResult += oAsset.LoadByKey();
				if ( !oResult.IsNoDataFound )
				{
					dbFm			= oAsset.FeetFromEntity;
					dbTo			= oAsset.FeetToEntity;
					dbRefPoint		= (dbFm + dbTo)/2;
					featCtg			= "asset " + "'" + oAsset.AssociatedAsset.ID + "'";
				}
			}
			if ( featType.StartsWith( "AttributeType." ) )
			{
				IRWAttribute oAttribute = (IRWAttribute)NewComponent( "Welririx.AssetManagement.Roadway.RWAttribute" );
				oAttribute.RoadwayAttributeKey = featKey;
				oResult += oAttribute.LoadByKey();
				if ( !oResult.IsNoDataFound )
				{
					dbFm			= oAttribute.FeetFromEntity;
					dbTo			= oAttribute.FeetToEntity;
					dbRefPoint		= (dbFm + dbTo)/2;

					// Only NUMBER, TEXT and DATETIME attributes get a label; any other type leaves
					// featCtg empty.
					switch(oAttribute.AttributeDefinition.AttributeType)
					{
						case "NUMBER":
							featCtg	= "attribute " + "'" + oAttribute.FloatFieldValue + "'";
							break;
						case "TEXT":
							featCtg	= "attribute " + "'" + oAttribute.CharacterFieldValue + "'";
							break;
						case "DATETIME":
							featCtg	= "attribute " + "'" + oAttribute.DateFieldValue + "'";
							break;
					}	
				}
			} 
			if ( featType.StartsWith( "ElementType." ) )
			{
				//NOTE GET ELEMENT FROM KEY
				IElement oElement = (IElement)NewComponent( "Welririx.AssetManagement.Roadway.Element" );
				oElement.ElementKey = featKey;
				oResult += oElement.LoadByKey();
				if ( !oResult.IsNoDataFound )
				{
					dbFm			= oElement.FeetFromEntity;
					dbTo			= oElement.FeetToEntity;
					dbRefPoint		= (dbFm + dbTo)/2;
					featCtg			= "element " + "'" + oElement.CharacterFieldValue + "'";
				}
			}
			if ( featType.StartsWith( "LaneType." ) )
			{
				ILane oLane = (ILane)NewComponent( "Welririx.AssetManagement.Roadway.Lane" );
				oLane.RoadwayLaneKey = featKey;
				oResult += oLane.LoadByKey();
				if ( !oResult.IsNoDataFound )
				{
					dbFm			= oLane.FeetFromEntity;
					dbTo			= oLane.FeetToEntity;
					dbRefPoint		= (dbFm + dbTo)/2;
					featCtg			= "lane " + "'" + oLane.CharacterFieldValue + "'";
				}
			}
			if ( featType.StartsWith( "MarkingType." ) )
			{
				IMarking oMark = (IMarking)NewComponent( "Welririx.AssetManagement.Roadway.Marking" );
				oMark.RoadwayMarkingKey = featKey;
				oResult += oMark.LoadByKey();
				if ( !oResult.IsNoDataFound )
				{
					dbFm			= oMark.FeetFromEntity;
					dbTo			= oMark.FeetToEntity;
					dbRefPoint		= (dbFm + dbTo)/2;
					featCtg			= "marking " + "'" + oMark.CharacterFieldValue + "'";
				}
			}
			if ( featType.StartsWith( "DistMarkerType." ) )
			{
				IAttachedDistanceMarker oDistMark = (IAttachedDistanceMarker)NewComponent( "Welririx.AssetManagement.Roadway.AttachedDistanceMarker" );
				oDistMark.AttachedDistMarkKey = featKey;
				oResult += oDistMark.LoadByKey();
				if ( !oResult.IsNoDataFound )
				{
					dbFm			= oDistMark.FeetFromEntity;
					dbTo			= oDistMark.FeetToEntity;
					dbRefPoint		= (dbFm + dbTo)/2;
					featCtg = "distance marker";
				}
			} 

			string sMeasureType = (string)GetControlValue("RefPointArray");

			// S, M and E pick start, middle and end; any other value, including null, leaves
			// dbSelected at 0.0.
			switch (sMeasureType)
			{
				case "S" :
					dbSelected = dbFm;
					break;
				case "M" :
					dbSelected = dbRefPoint;
					break;
				case "E" :
					dbSelected = dbTo;
					break;
			}

			// Closes the popup with true, the name RefPoint, the chosen distance and the label,
			// adding that call's result to the load results.
			oResult					+= this.CloseModalView(true,"RefPoint",dbSelected,featCtg);

			return oResult;
		}

		/// <summary>
		/// Closes the popup passing only true, with no reference point.
		/// </summary>
		public Result 
		CancelDeleteFeature()
		{	
			return this.CloseModalView(true);
		}
		#endregion

	}
}
