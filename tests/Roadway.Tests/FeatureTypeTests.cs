/*
 * Drives the roadway-definitions tree to create each kind of feature type under a new roadway
 * type, then refuses duplicates, edits, copies from a template and deletes. Each step checks both
 * the dialog's messages and the stored rows. Session.Definitions supplies the tree with the new
 * type expanded, and Create opens a dialog from a folder node and saves it. Copies go through each
 * dialog's picker, whose node path runs from Root through the roadway type to the template. The
 * helper returns the business object the dialog saved, so its key can be read afterwards for the
 * later edits, copies and deletes.
 */
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.MetaData;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>The feature-type definitions under a roadway type, each from the tree as the user reaches it.</summary>
	public class FeatureTypeTests
	{
		/// <summary>Opens the create dialog from the folder's menu, enters the type's code and saves it.</summary>
		private static T Create<T>(Session s, string rule, string folder, string comp, string codeBox, string code, string save) where T : class, IFeatureType
		{
			// Clicking the folder first makes it the selected node, so the create rule posted next
			// on the same node opens its dialog for that folder.
			s.Post("OnClickNodeRule", "Tree1", folder);
			s.Post(rule, "Tree1", folder);
			s.Show();
			// The component is taken before saving so the caller holds the object the save fills
			// in, including its new key.
			T type = s.Comp<T>(comp);
			// The description is derived from the code, and ddbHasDistTo is posted as P on every
			// create.
			s.Post(save, "button1", null, codeBox + "=" + code, "ebDescription=" + code + " type", "ddbHasDistTo=P");
			return type;
		}

		/// <summary>
		/// Counts only rows of the given roadway type, so rows made by other tests leave the totals
		/// unchanged.
		/// </summary>
		private static int Count(string table, int roadwayType) { return Session.Count(table, "RWTYPEKEY = @p0", roadwayType); }

		[Fact]
		public void ElementTypes()
		{
			int rt;
			Session s = Session.Definitions(out rt);
			IElementType curb = Create<IElementType>(s, "CreateElementTypeRule", "Elements." + rt, "ElementType", "ebELMtypeCode", "CURB", "CreateElementTypeSaveRule");
			Assert.IsType<RoadwayManagementApplet>(s.Current);
			Assert.Single(s.Comp<IElementTypeCollection>("ElementTypes"));

			// A second type with the same code under the same roadway type is refused. The dialog
			// stays open with a message naming the code, and it must be closed before the next
			// rule.
			Create<IElementType>(s, "CreateElementTypeRule", "Elements." + rt, "ElementType", "ebELMtypeCode", "CURB", "CreateElementTypeSaveRule");
			Assert.Contains("CURB", s.Message("ebELMtypeCode"));
			s.Post("CreateElementTypeCloseRule");

			s.Post("EditElementTypeRule", "ElementGrid1", curb.ElementKey.ToString());
			s.Show();
			// The edit goes straight to the dialog's component, and the save updates the same
			// ELMTYPEKEY instead of adding a row.
			s.Comp<IElementType>("ElementType").Description = "Curb and gutter";
			s.Post("CreateElementTypeSaveRule");
			Assert.Equal(1, Session.Count("RWELMTYPE", "ELMTYPEKEY = @p0 AND DESCRIPT = 'Curb and gutter'", curb.ElementKey));

			// A copy of a template is a new record of this roadway type.
			s.Post("CreateElementTypeRule", "Tree1", "Elements." + rt);
			s.Show();
			s.Post("ElementTypePopupSearch", "button3");
			Assert.IsType<ElementTypePopupApplet>(s.Current);
			// The picker path expands Root and the roadway type before clicking the template node,
			// as a user would.
			s.Pick("SelectElementTypeFromPopup", "Root", "RoadwayType." + rt, "ElementType." + curb.ElementKey);
			IElementType copy = s.Comp<IElementType>("ElementType");
			Assert.Equal("Curb and gutter", copy.Description);
			// The copy needs a new code, since keeping CURB would be refused as a duplicate.
			copy.Code = "CURB2";
			s.Post("CreateElementTypeSaveRule");
			Assert.Equal(2, Count("RWELMTYPE", rt));
			// The template row keeps its own code, so the copy was stored as a separate record.
			Assert.Equal(1, Session.Count("RWELMTYPE", "ELMTYPEKEY = @p0 AND CODE = 'CURB'", curb.ElementKey));

			s.Post("DeleteElementTypeRule", "ElementGrid1", curb.ElementKey.ToString());
			Assert.Equal(1, Count("RWELMTYPE", rt));
		}

		/// <summary>
		/// Create, a refused duplicate, a copy of the template from the picker, delete: the marking and lane type dialogs
		/// ("Marking", "Lane"), whose code box both are ebMRKtypeCode.
		/// </summary>
		private static void TypeDialog<T>(string kind, string folder, string table, System.Func<T, int> key) where T : class, IFeatureType
		{
			int rt;
			Session s = Session.Definitions(out rt);
			string create = "Create" + kind + "TypeRule", save = "Create" + kind + "TypeSaveRule", comp = kind + "Type";
			// `first` keeps the object whose key the `key` delegate reads. The next create, with
			// the same code, is the refused duplicate.
			T first = Create<T>(s, create, folder + "." + rt, comp, "ebMRKtypeCode", "FIRST", save);
			Create<T>(s, create, folder + "." + rt, comp, "ebMRKtypeCode", "FIRST", save);
			Assert.Contains("FIRST", s.Message("ebMRKtypeCode"));
			s.Post(kind + "TypePopupSearch", "button3");
			s.Pick("Select" + kind + "TypeFromPopup", "Root", "RoadwayType." + rt, kind + "Type." + key(first));
			// The copy gets a new code so that it is stored as a second row of the roadway type.
			s.Comp<T>(comp).Code = "SECOND";
			s.Post(save);
			Assert.Equal(2, Count(table, rt));
			s.Post("Delete" + kind + "TypeRule", kind + "Grid1", key(first).ToString());
			Assert.Equal(1, Count(table, rt));
		}

		[Fact]
		public void MarkingTypes() { TypeDialog<IMarkingType>("Marking", "Markings", "RWMRKTYPE", t => t.MarkingKey); }

		[Fact]
		public void LaneTypes() { TypeDialog<ILaneType>("Lane", "Lanes", "RWLANETYPE", t => t.LaneKey); }

		[Fact]
		public void AttributeTypes()
		{
			int rt;
			Session s = Session.Definitions(out rt);
			s.Post("CreateAttributeTypeRule", "Tree1", "Attributes." + rt);
			s.Show();
			IAttributeType surface = s.Comp<IAttributeType>("AttributeType");
			surface.Code = "SURFACE";
			surface.AttributeType = "LIST";
			// Choosing LIST and posting AttributeTypeSelected makes the table box visible, which
			// is recorded in client state under the attr: key.
			s.Post("AttributeTypeSelected", "ddbAttrDataType");
			Assert.Equal(true, s.Current.ClientState["attr:ebDBTableID:Visible"]);
			s.Post("CreateAttributeTypeSaveRule");
			Assert.Equal(1, Session.Count("RWATTTYPE", "ATTTYPEKEY = @p0 AND DATATYPE = 'LIST'", surface.AttributeTypeKey));

			// Duplicates of attribute types are reported on ebMRKtypeCode, the same box the
			// marking and lane dialogs use.
			Create<IAttributeType>(s, "CreateAttributeTypeRule", "Attributes." + rt, "AttributeType", "ebMRKtypeCode", "SURFACE", "CreateAttributeTypeSaveRule");
			Assert.Contains("SURFACE", s.Message("ebMRKtypeCode"));
			s.Post("AttributeTypePopupSearch", "button3");
			s.Pick("SelectAttributeTypeFromPopup", "Root", "RoadwayType." + rt, "AttributeType." + surface.AttributeTypeKey);
			// The copy keeps the template's LIST data type.
			Assert.Equal("LIST", s.Comp<IAttributeType>("AttributeType").AttributeType);
			s.Comp<IAttributeType>("AttributeType").Code = "SURFACE2";
			s.Post("CreateAttributeTypeSaveRule");
			Assert.Equal(2, Count("RWATTTYPE", rt));
		}

		[Fact]
		public void AssetTypeLinks()
		{
			int rt;
			Session s = Session.Definitions(out rt);
			// The picker gives back only the asset type: the template is that asset type's link, so it is this test's alone.
			Db.Execute("DELETE FROM ASSETMANAGEMENT_ROADWAY.RWASSETTYPE WHERE COMPTYPE IN (101, 102)");
			// Two identical saves: the first links asset type 101 and the second is refused.
			for (int i = 0; i < 2; i++)
			{
				s.Post("CreateAssetTypeRule", "Tree1", "Assets." + rt);
				s.Show();
				s.Post("CreateAssetTypeSaveRule", "button1", null, "ddbAssetTypes=101", "ddbHasDistTo=P");
			}
			// After the refused save the create dialog is still current and shows its message.
			Assert.IsType<CreateAssetTypeApplet>(s.Current);
			Assert.NotNull(s.Message("ddbAssetTypes"));
			Assert.Equal(1, Count("RWASSETTYPE", rt));

			// A copy of a linked asset type keeps its attachment; the user picks the asset type.
			s.Post("AssetTypePopupSearch", "button3");
			// The asset node id carries both the component type and the roadway type.
			s.Pick("SelectAssetTypeFromPopup", "Root", "RoadwayType." + rt, "AssetType.101." + rt);
			Assert.Equal("P", s.Comp<IAssetType>("AssetType").AttachmentMethod);
			// Only the asset type changes; the attachment method P comes from the template.
			s.Post("CreateAssetTypeSaveRule", "button1", null, "ddbAssetTypes=102");
			Assert.Equal(1, Session.Count("RWASSETTYPE", "RWTYPEKEY = @p0 AND COMPTYPE = 102 AND ATTACHMETH = 'P'", rt));
			s.Post("OnClickNodeRule", "Tree1", "Assets." + rt);
			// After the folder is clicked again, the first link resolves its component type's
			// description through the reference.
			Assert.Equal("Sign", s.Comp<IAssetTypeCollection>("AssetTypes").Cast<IAssetType>().First().AssetTypeKey_Reference.Description);
			s.Post("DeleteAssetTypeRule", "AssetGrid1", "101");
			Assert.Equal(1, Count("RWASSETTYPE", rt));
		}

		/// <summary>
		/// Creates a position under the given node, either the folder or a position, without
		/// showing the dialog, and returns the saved component. reverse names another position's
		/// code and is empty by default.
		/// </summary>
		private static IRoadwayROWP CreatePosition(Session s, string node, string code, string reverse = "")
		{
			s.Post("CreateROWPTypeRule", "Tree1", node);
			IRoadwayROWP p = s.Comp<IRoadwayROWP>("ROWP");
			p.ROWP = code;
			p.ReverseROWP = reverse;
			s.Post("CreateROWPSaveRule");
			return p;
		}

		[Fact]
		public void RightOfWayPositions()
		{
			int rt;
			Session s = Session.Definitions(out rt);
			IRoadwayROWP left = CreatePosition(s, "ROWP." + rt, Session.Unique("L"));
			// A position made at the folder gets parent key 1, and its node appears under the
			// folder as ROWP.rt.key.
			Assert.Equal(1, left.ROWPParent.ROWPKey);
			Assert.NotNull(s.Node("Tree1", "ROWP." + rt + "." + left.ROWPKey));
			// A position made under another position takes that position as its parent.
			IRoadwayROWP shoulder = CreatePosition(s, "ROWP." + rt + "." + left.ROWPKey, "SHOULDER");
			Assert.Equal(left.ROWPKey, shoulder.ROWPParent.ROWPKey);
			// A reverse that names an existing position saves, and the dialog closes back to the
			// definitions tree.
			CreatePosition(s, "ROWP." + rt, Session.Unique("R"), left.ROWP);
			Assert.IsType<RoadwayManagementApplet>(s.Current);

			// A reverse that names no position is refused with a message on the reverse box, and
			// the dialog stays open for the changes that follow.
			CreatePosition(s, "ROWP." + rt, "CENTER", "NOSUCHPOSITION");
			Assert.NotNull(s.Message("ebReverseROWP"));
			s.Comp<IRoadwayROWP>("ROWP").ROWP = left.ROWP;
			s.Comp<IRoadwayROWP>("ROWP").ReverseROWP = "";
			s.Post("CreateROWPSaveRule");
			// Reusing an existing position code is refused, with a message naming it on
			// ebELMtypeCode.
			Assert.Contains(left.ROWP, s.Message("ebELMtypeCode"));
			s.Post("CreateROWPCloseRule");

			// Deleting a position deletes the positions under it.
			s.Post("OnClickNodeRule", "Tree1", "ROWP." + rt);
			// Of the three positions, left and the shoulder under it are removed, leaving the
			// right one.
			s.Post("DeleteROWPTypeRule", "ROWPGrid1", left.ROWPKey.ToString());
			Assert.Equal(1, Count("RWROWP", rt));
		}

		[Fact]
		public void DistanceMarkerTypesAndMarkers()
		{
			int rt;
			Session s = Session.Definitions(out rt);
			string code = Session.Unique("MP");
			// Marker types sit under the DMTroot node, not under the roadway type, so the code is
			// made unique.
			s.Post("CreateDMTypeRule", "Tree1", "DMTroot");
			IDistanceMarkerType mp = s.Comp<IDistanceMarkerType>("DMType");
			mp.Code = code;
			mp.UnitOfMeasure = "Miles";
			s.Post("CreateDistMarkTypeSaveRule");
			Assert.NotNull(s.Node("Tree1", "DistMarkType." + mp.DistMarkTypeKey));

			// The third name repeats the second and is refused, leaving two markers.
			foreach (string name in new[] { "MP 1", "MP 2", "MP 2" })
			{
				s.Post("CreateDMRule", "Tree1", "DistMarkType." + mp.DistMarkTypeKey);
				s.Comp<IDistanceMarker>("DM").Name = name;
				s.Post("CreateDistMarkSaveRule");
			}
			Assert.Contains("MP 2", s.Message("ebDMname"));
			s.Post("CreateDistMarkCloseRule");
			Assert.Equal(2, Session.Count("RWDM", "DMTYPEKEY = @p0", mp.DistMarkTypeKey));

			// A second type with the same code is refused; a copy of a type copies its markers.
			s.Post("CreateDMTypeRule", "Tree1", "DMTroot");
			s.Comp<IDistanceMarkerType>("DMType").Code = code;
			s.Post("CreateDistMarkTypeSaveRule");
			Assert.Contains(code, s.Message("ebDMTcode"));
			s.Post("DistMarkTypePopupSearch", "button3");
			// The template is reached through the roadway type's branch of the picker.
			s.Pick("SelectDistanceMarkerTypeFromPopup", "Root", "RoadwayType." + rt, "DistanceMarkerType." + mp.DistMarkTypeKey);
			IDistanceMarkerType copy = s.Comp<IDistanceMarkerType>("DMType");
			copy.Code = code + "C";
			s.Post("CreateDistMarkTypeSaveRule");
			// The copy's key is read after its save, and the two template markers are counted
			// under it.
			Assert.Equal(2, Session.Count("RWDM", "DMTYPEKEY = @p0", copy.DistMarkTypeKey));

			// Deleting a type deletes its markers.
			s.Post("OnClickNodeRule", "Tree1", "DMTroot");
			s.Post("DeleteDMTypeRule", "DMTGrid1", mp.DistMarkTypeKey.ToString());
			Assert.Equal(0, Session.Count("RWDM", "DMTYPEKEY = @p0", mp.DistMarkTypeKey));
			Assert.Equal(0, Session.Count("RWDMTYPE", "DMTYPEKEY = @p0", mp.DistMarkTypeKey));
		}

		[Fact]
		public void DetailPageOfAFeatureType()
		{
			int rt;
			Session s = Session.Definitions(out rt);
			string page = Session.Unique("Detail") + ".aspx";
			// An element type with a page is inserted directly so that the detail-page popup has a
			// page to list.
			Db.Execute("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWELMTYPE (RWTYPEKEY, CODE, DETAILPG) VALUES (@p0, 'WITHPAGE', @p1)", rt, page);
			s.Post("CreateElementTypeRule", "Tree1", "Elements." + rt);
			// The popup is opened from the create dialog without showing the dialog first.
			s.Post("CallDetailPagePopup", "ebDetailPage");
			s.Show();
			// With rbaDetail 3, Next leads to the page list, where selecting the page sets it on
			// the element type.
			s.Post("OnNext", "btnNext", null, "rbaDetail=3");
			Assert.IsType<DetailsPopupApplet>(s.Current);
			s.Show();
			s.Post("OnSelect", "button1", null, "DetailTypeGrid=" + page);
			Assert.Equal(page, s.Comp<IElementType>("ElementType").DetailPage);

			s.Post("CallDetailPagePopup", "ebDetailPage");
			s.Show();
			// With rbaDetail 4, Next clears the page and opens no list.
			s.Post("OnNext", "btnNext", null, "rbaDetail=4");
			Assert.Equal("", s.Comp<IElementType>("ElementType").DetailPage);
		}

		[Fact]
		public void ValidationListOfAFeatureType()
		{
			int rt;
			Session s = Session.Definitions(out rt);
			s.Post("CreateMarkingTypeRule", "Tree1", "Markings." + rt);
			s.Show();
			s.Comp<IMarkingType>("MarkingType").Code = "COLOUR";
			s.Post("ValidationListPopup", "ebDBTableID");
			Assert.IsType<ValidationListPopupApplet>(s.Current);
			s.Show();
			// The search for MARKC lists tables, and selecting row key 5 binds the table whose
			// CommonID is MARKCOLOR.
			s.Post("PerformSearch", "btnSearch", null, "SearchEdit_ebDBTableID=MARKC");
			s.Post("OnSelect", "btnSelect", null, "gTables=5");
			Assert.Equal("MARKCOLOR", s.Comp<ITable>("Table").CommonID);
			s.Post("CreateMarkingTypeSaveRule");
			// That key, 5, is what the save stores in VALLIST.
			Assert.Equal(1, Session.Count("RWMRKTYPE", "RWTYPEKEY = @p0 AND VALLIST = 5", rt));

			// A code typed by hand that names no table links no list.
			s.Post("CreateMarkingTypeRule", "Tree1", "Markings." + rt);
			s.Show();
			// Posting the name only as text leaves VALLIST at 0.
			s.Post("CreateMarkingTypeSaveRule", "button1", null, "ebMRKtypeCode=WIDTH", "ebDBTableID=NOSUCHTABLE");
			Assert.Equal(1, Session.Count("RWMRKTYPE", "RWTYPEKEY = @p0 AND CODE = 'WIDTH' AND VALLIST = 0", rt));
		}
	}
}
