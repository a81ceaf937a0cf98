/*
 * Drives the inspection-type tree applet. Types are added from the root node's panel, then the
 * panels and dialogs under a type's nodes handle instructions, condition indexes, detail pages,
 * observations and severities, and the tree's delete menu removes them. Node ids carry their keys,
 * as in type_SIT, Observation_type, obs_OBS and index_SINDX_type, so each test clicks a parent
 * node before the child it works in. Panels are applets placed on the tree's page, so their
 * components and messages are read through Panel rather than the session's current applet. Results
 * are checked both in the tree and in the RWINSP tables.
 */
using System.Linq;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>Administering roadway inspection types: the tree (RWInspectionTypeApplet) and the panels and dialogs it opens.</summary>
	public class InspectionTypesTests
	{
		/// <summary>
		/// The tree's control id, used for every node post and node lookup.
		/// </summary>
		private const string Tree = "condInspTree";

		private static Session Open()
		{
			return new Session().Start(typeof(RWInspectionTypeApplet).FullName);
		}

		private static void Click(Session s, string node) { s.Post("OnClickNodeRule", Tree, node); }

		/// <summary>The panel the tree shows: the applet of the panel's control.</summary>
		private static VisualApplet Panel(Session s, string controlId)
		{
			// The owner of the panel's control is the applet shown beside the tree, not
			// Session.Current.
			return s.Current.Page.OwnerOf(s.Current.Page.FindAppletControl(controlId));
		}

		private static string PanelMessage(Session s, string controlId)
		{
			object m;
			// Panel messages sit in the panel's own client state, which Session.Message, reading
			// the tree applet, does not see.
			return Panel(s, controlId).ClientState.TryGetValue("msg:" + controlId, out m) ? (string)m : null;
		}

		private static string[] Children(Session s, string node)
		{
			return s.Node(Tree, node).Children.Select(c => c.NodeId).ToArray();
		}

		/// <summary>Adds a type in the root node's panel; returns its key.</summary>
		private static int CreateType(Session s, string code)
		{
			Click(s, "RootNode");
			s.Post("AddInspTypeRule", "btnAddInspType", null, "ebInspType=" + code, "ebDescription=Type " + code);
			// Returns the key of the single row with that code, else 0. After a refused duplicate
			// it is the earlier type's key, since one row still matches.
			return Session.Count("RWINSPTYPE", "INSPTYPE = @p0", code) == 1
				? (int)Db.Query("SELECT INSPTYPEKEY FROM ASSETMANAGEMENT_ROADWAY.RWINSPTYPE WHERE INSPTYPE = @p0", code).Rows[0][0] : 0;
		}

		/// <summary>Adds an observation definition to the type in its Observation panel; returns its key.</summary>
		private static int AddObservation(Session s, int type, string code)
		{
			// The type node is clicked before its Observation node so that the panel opens for
			// that type.
			Click(s, type + "_SIT");
			Click(s, "Observation_" + type);
			s.Post("AddObservationRule", "btnAddObservation", null, "ebObsCode=" + code, "ebObsDescription=Obs " + code);
			// This is the highest definition key of the type. When the add is refused it is an
			// earlier definition's key.
			return (int)Db.Query("SELECT MAX(OBSDEFKEY) FROM ASSETMANAGEMENT_ROADWAY.RWINSPOBSDEF WHERE INSPTYPEKEY = @p0", type).Rows[0][0];
		}

		[Fact]
		public void CreateAndEditATypeWithItsInstructions()
		{
			Session s = Open();
			// A new tree holds only the root node under Root.
			Assert.Equal(new[] { "RootNode" }, Children(s, "Root"));
			string code = Session.Unique("IT");
			int type = CreateType(s, code);
			Assert.True(type > 1);
			Assert.Equal(code, s.Node(Tree, type + "_SIT").DisplayText);

			Click(s, type + "_SIT");
			// The type's panel binds the InspType component, whose InspectionType is the code just
			// added.
			Assert.Equal(code, Panel(s, "ebInstructions").CompList.GetByID("InspType").GetProperty("InspectionType"));
			// ddbObservations is posted as NoObservationRequired, which is why no Observation node
			// appears below.
			s.Post("SaveInspTypeRule", "btnSaveInspType", null, "ebInspType=" + code, "ebDescription=Pavement survey",
				"ebInstructions=Walk the centre line; note every crack.", "ddbObservations=NoObservationRequired");
			Assert.Equal(1, Session.Count("RWINSPTYPE", "INSPTYPEKEY = @p0 AND DESCRIPT = 'Pavement survey' AND INSTRUCT = 'Walk the centre line; note every crack.'", type));
			Click(s, type + "_SIT");
			Assert.Equal("Walk the centre line; note every crack.", Panel(s, "ebInstructions").CompList.GetValue("InspType.Instructions"));
			// Without observations the type has no Observation node; the resources stay behind the Work Management licence.
			Assert.Equal(new[] { "Details_" + type, "Index_" + type, "SafetyMessage_" + type }, Children(s, type + "_SIT"));

			Click(s, "SafetyMessage_" + type);
			// The safety message opens its own applet in place of the tree, and closing it returns
			// to the tree.
			Assert.IsType<InspSafetyMessageApplet>(s.Current);
			s.Show().Post("StandInCloseRule", "btnClose");
			Assert.IsType<RWInspectionTypeApplet>(s.Current);
		}

		[Fact]
		public void LinkAConditionIndex()
		{
			Session s = Open();
			int type = CreateType(s, Session.Unique("IX"));
			string name = Session.Unique("PCI");
			// The index is inserted directly for component type 100 with a range of 0 to 100 so
			// that the index drop-down can offer it.
			long index = Db.Insert("INSERT INTO ASSETMANAGEMENT.INSPINDEX (COMPTYPE, INSPINDEX, LOWRANGE, HIGHRANGE) VALUES (100, @p0, 0, 100)", name);

			Click(s, type + "_SIT");
			Click(s, "Index_" + type);
			s.Post("AddIndexRule", "btnAddIndex", null, "ddbIndex=" + index);
			Assert.Equal(1, Session.Count("RWINSPTYPEINDEX", "INSPTYPEKEY = @p0 AND INDEXKEY = @p1", type, index));
			// The index node's id joins the index key and the type key, and its text is the
			// index's name.
			Assert.Equal(name, s.Node(Tree, index + "_SINDX_" + type).DisplayText);

			Click(s, index + "_SINDX_" + type);
			Assert.Equal(name, Panel(s, "lbIndexName").CompList.GetValue("AssetInspectionIndex.InspectionIndex"));
		}

		[Fact]
		public void LinkADetailPage()
		{
			Session s = Open();
			int type = CreateType(s, Session.Unique("DP"));
			string page = Session.Unique("Pages/Survey") + ".aspx";
			Click(s, type + "_SIT");
			Click(s, "Details_" + type);

			s.Post("AddDetailLinkRule", "btnAddDetailLink");
			// Adding a link opens the link dialog, and choosing its page box opens the page
			// selection.
			Assert.IsType<RWCreateServiceTypeDetailApplet>(s.Current);
			s.Show().Post("ChooseDetailRule", "ebDetailPage");
			// The inspections' detail page popup goes straight to the page selection, where a new page is made.
			Assert.IsType<RWServiceDetailPageSelectApplet>(s.Current);
			s.Show().Post("AddDetailRule", "btnAddDetail", null, "ebDetailPage=" + page, "ebDescription=Survey sheet");
			Assert.IsType<RWCreateServiceTypeDetailApplet>(s.Current);
			// Saving the link closes the dialog back to the tree, where the type's link grid lists
			// it.
			s.Post("SaveDetailLinkRule", "btnSaveDetailLink");

			Assert.IsType<RWInspectionTypeApplet>(s.Current);
			IServiceInspTypeDetailLink link = ((IServiceInspTypeDetailLinkCollection)Panel(s, "gdDetailLinks").CompList.GetByID("DetailLinks")).Cast<IServiceInspTypeDetailLink>().Single();
			Assert.Equal(page, link.Detail.DetailPage);
			// The detail is recorded against the roadway inspection class, unlike the observation
			// pages in the test below.
			Assert.Equal(typeof(RoadwayServiceInspection).FullName, link.Detail.BusinessObject);
			Assert.Equal(1, Session.Count("RWINSPTYPEDETAIL", "INSPTYPEKEY = @p0 AND DETAILKEY = @p1", type, link.Detail.DetailKey));
		}

		[Fact]
		public void AnObservationDefinitionWithASeverity()
		{
			Session s = Open();
			int type = CreateType(s, Session.Unique("OB"));
			int observation = AddObservation(s, type, "CRACK");
			Assert.Equal("CRACK", s.Node(Tree, observation + "_OBS").DisplayText);

			Click(s, observation + "_OBS");
			s.Post("SaveObservationRule", "btnSaveObservation", null, "ebObsCode=CRACKS", "ebObsDescription=Cracking");
			// Saving renames the tree node at once.
			Assert.Equal("CRACKS", s.Node(Tree, observation + "_OBS").DisplayText);
			Click(s, observation + "_OBS");
			// An observation's only child node is its severities.
			Assert.Equal(new[] { "Severities_" + observation }, Children(s, observation + "_OBS"));

			Click(s, "Severities_" + observation);
			s.Post("AddSeverityRule", "btnAddSeverity", null, "ebSevCode=HIGH", "ebSevDescription=Wide cracks");
			// The severities grid's panel holds its rows in the ObsSeverity collection.
			Assert.Equal(new[] { "HIGH" }, ((IRWServiceInspectionTypeObSeverityCollection)Panel(s, "gdSeverities").CompList.GetByID("ObsSeverity"))
				.Cast<IRWServiceInspectionTypeObSeverity>().Select(v => v.SeverityCode).ToArray());
			Assert.Equal(1, Session.Count("RWINSPOBSSEV", "OBSDEFKEY = @p0 AND SEVCODE = 'HIGH' AND DESCRIPT = 'Wide cracks'", observation));
		}

		[Fact]
		public void LinkADetailPageOfTheObservations()
		{
			Session s = Open();
			int type = CreateType(s, Session.Unique("OD"));
			string page = Session.Unique("Pages/Obs") + ".aspx";
			Click(s, type + "_SIT");
			Click(s, "Observation_" + type);

			s.Post("ObservationDetailPagesRule", "btnObsDetailPages");
			// Here the page is added in the first popup, which returns to the link dialog with the
			// page already linked.
			s.Show().Post("AddDetailRule", "btnAddDetail", null, "ebDetailPage=" + page);
			// Called for the type, the popup has the chosen page linked to it.
			Assert.IsType<RWCreateServiceTypeDetailApplet>(s.Current);
			s.Show().Post("SaveDetailLinkRule", "btnSaveDetailLink");
			Assert.IsType<RWInspectionTypeApplet>(s.Current);
			// The link is found through its detail row, which is recorded against the observation
			// class.
			Assert.Equal(1, Session.Count("RWINSPTYPEDETAIL", "INSPTYPEKEY = @p0 AND DETAILKEY IN (SELECT DETAILKEY FROM ASSETMANAGEMENT_ROADWAY.RWINSPDETAIL WHERE DETAILPAGE = @p1 AND BUSOBJ = @p2)",
				type, page, "Welririx.AssetManagement.Roadway.RWServiceInspectionObservation"));
		}

		[Fact]
		public void CodesAreUnique()
		{
			Session s = Open();
			string code = Session.Unique("DU");
			int type = CreateType(s, code);
			CreateType(s, code);
			// The duplicate is refused, and its message is in the root panel's state.
			Assert.Contains(code, PanelMessage(s, "ebInspType"));
			Assert.Equal(1, Session.Count("RWINSPTYPE", "INSPTYPE = @p0", code));

			AddObservation(s, type, "RUT");
			AddObservation(s, type, "RUT");
			// The same observation code in the same type is refused too.
			Assert.Contains("RUT", PanelMessage(s, "ebObsCode"));
			Assert.Equal(1, Session.Count("RWINSPOBSDEF", "INSPTYPEKEY = @p0", type));
			// Another type may have an observation of the same code.
			int other = CreateType(s, Session.Unique("DU"));
			AddObservation(s, other, "RUT");
			Assert.Equal(1, Session.Count("RWINSPOBSDEF", "INSPTYPEKEY = @p0", other));
		}

		[Fact]
		public void DeleteWhatTheTreeOffersToDelete()
		{
			Session s = Open();
			int type = CreateType(s, Session.Unique("DE"));
			long index = Db.Insert("INSERT INTO ASSETMANAGEMENT.INSPINDEX (COMPTYPE, INSPINDEX) VALUES (100, @p0)", Session.Unique("IDX"));
			Click(s, type + "_SIT");
			Click(s, "Index_" + type);
			// An index link, an observation and a severity are added so that each kind of node can
			// be deleted in turn.
			s.Post("AddIndexRule", "btnAddIndex", null, "ddbIndex=" + index);
			int observation = AddObservation(s, type, "POTHOLE");
			Click(s, observation + "_OBS");
			Click(s, "Severities_" + observation);
			s.Post("AddSeverityRule", "btnAddSeverity", null, "ebSevCode=LOW");
			// Loading the Index node's children builds the index node with its context menu, which
			// must offer DeleteNodeRule.
			s.Post("LoadChildrenRule", Tree, "Index_" + type);
			Assert.Contains(s.Node(Tree, index + "_SINDX_" + type).ContextMenu, m => m.ServerRule == "DeleteNodeRule");

			s.Post("DeleteNodeRule", Tree, index + "_SINDX_" + type);
			Assert.Equal(0, Session.Count("RWINSPTYPEINDEX", "INSPTYPEKEY = @p0", type));
			// Only the link is removed; the index row itself stays in INSPINDEX.
			Assert.Equal(1, Convert(Db.Query("SELECT COUNT(*) FROM ASSETMANAGEMENT.INSPINDEX WHERE INDEXKEY = @p0", index).Rows[0][0]));
			Assert.Null(s.Node(Tree, index + "_SINDX_" + type));

			s.Post("DeleteNodeRule", Tree, observation + "_OBS");
			Assert.Equal(0, Session.Count("RWINSPOBSDEF", "OBSDEFKEY = @p0", observation));
			// Deleting an observation removes its severities as well.
			Assert.Equal(0, Session.Count("RWINSPOBSSEV", "OBSDEFKEY = @p0", observation));
			Assert.Null(s.Node(Tree, observation + "_OBS"));

			// A new observation is added so that deleting the type can be shown to remove its
			// observations.
			AddObservation(s, type, "RAVEL");
			s.Post("DeleteNodeRule", Tree, type + "_SIT");
			Assert.Equal(0, Session.Count("RWINSPTYPE", "INSPTYPEKEY = @p0", type));
			Assert.Equal(0, Session.Count("RWINSPOBSDEF", "INSPTYPEKEY = @p0", type));
			Assert.Null(s.Node(Tree, type + "_SIT"));
		}

		[Fact]
		public void ATypeWithInspectionsIsNotDeleted()
		{
			Session s = Open();
			string code = Session.Unique("IU");
			int type = CreateType(s, code);
			// An inspection row that refers to the type is inserted directly, and that row is
			// enough to block the delete.
			Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWSERVINSP (COMPKEY, INSPTYPEKEY) VALUES (0, @p0)", type);
			s.Post("DeleteNodeRule", Tree, type + "_SIT");
			Assert.Equal(1, Session.Count("RWINSPTYPE", "INSPTYPEKEY = @p0", type));
			// The refusal is reported as the host's last message, which names the type's code.
			Assert.Contains(code, s.Host.Messages.Last());
			Assert.NotNull(s.Node(Tree, type + "_SIT"));
		}

		/// <summary>
		/// Converts a COUNT(*) value to int for queries in ASSETMANAGEMENT, which Session.Count,
		/// bound to the roadway schema, cannot reach.
		/// </summary>
		private static int Convert(object value) { return Welririx.Core.Converter.CastToInt(value); }
	}
}
