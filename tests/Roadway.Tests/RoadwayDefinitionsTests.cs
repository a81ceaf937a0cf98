/*
 * Drives the roadway management applet's tree through a test Session: rules posted against node
 * ids such as RWTroot, DMTroot and Roadway.key load children, switch the content view and run the
 * roadway type create, edit and delete commands. CreateType goes through the tree's menu and the
 * type dialog and returns the key the save gives the dialog's component. The tests check tree
 * nodes, the view in UserControlContainer1, dialog messages and RWTYPE rows.
 */
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Roadway.Tests
{
	/// <summary>The roadway-definitions tree (RoadwayManagementApplet) and the roadway type dialog.</summary>
	public class RoadwayDefinitionsTests
	{
		private static Session Definitions()
		{
			return new Session().Start(typeof(RoadwayManagementApplet).FullName);
		}

		/// <summary>Creates a roadway type through the tree's menu and the dialog; returns its key.</summary>
		private static int CreateType(Session s, string code, string description)
		{
			s.Post("CreateRoadwayTypeRule", "Tree1", "RWTroot");
			Assert.IsType<CreateRoadwayTypeApplet>(s.Current);
			s.Show();
			// The component is taken before the save and its key read after it, so the key the
			// save assigns is returned; a refused save leaves the dialog current.
			IRoadwayType t = s.Comp<IRoadwayType>("RoadwayType");
			s.Post("CreateRoadwayTypeSaveRule", "button1", null, "ebRWtypeCode=" + code, "ebDescription=" + description);
			return t.RoadwayTypeKey;
		}

		[Fact]
		public void BrowseTheDefinitions()
		{
			Session s = Definitions();
			Assert.NotNull(s.Node("Tree1", "RWTroot"));
			Assert.NotNull(s.Node("Tree1", "DMTroot"));
			int key = CreateType(s, Session.Unique("BR"), "Browse");

			// Children load level by level: the root first, so the type node exists, then that
			// node's six groups, compared by the part of their ids before the dot.
			s.Post("LoadChildrenRule", "Tree1", "RWTroot");
			s.Post("LoadChildrenRule", "Tree1", "Roadway." + key);
			Assert.Equal(new[] { "Assets", "Attributes", "Elements", "Lanes", "Markings", "ROWP" },
				s.Node("Tree1", "Roadway." + key).Children.Select(c => c.NodeId.Split('.')[0]).ToArray());

			s.Post("OnClickNodeRule", "Tree1", "Elements." + key);
			Assert.EndsWith("/ElementGrid.ascx", s.Current.Views["UserControlContainer1"]);
			// A new type has no element types, so the grid's collection is empty.
			Assert.Equal(0, s.Comp<IElementTypeCollection>("ElementTypes").Count);

			long markerType = Db.Insert("INSERT INTO ASSETMANAGEMENT_ROADWAY.RWDMTYPE (CODE) VALUES (@p0)", Session.Unique("MP"));
			// The marker type inserted straight into the table appears once DMTroot's children are
			// reloaded.
			s.Post("LoadChildrenRule", "Tree1", "DMTroot");
			Assert.NotNull(s.Node("Tree1", "DistMarkType." + markerType));
			s.Post("OnClickNodeRule", "Tree1", "DMTroot");
			Assert.EndsWith("/DistMarkTypeGrid.ascx", s.Current.Views["UserControlContainer1"]);
			s.Post("OnClickNodeRule", "Tree1", "Roadway." + key);
			Assert.EndsWith("/BlankTabContent.ascx", s.Current.Views["UserControlContainer1"]);
		}

		[Fact]
		public void CreateEditAndDeleteARoadwayType()
		{
			Session s = Definitions();
			string code = Session.Unique("RT");
			int key = CreateType(s, code, "Arterial");
			Assert.IsType<RoadwayManagementApplet>(s.Current);
			Assert.True(key > 1);
			Assert.Equal("Arterial", Db.Query("SELECT DESCRIPT FROM ASSETMANAGEMENT_ROADWAY.RWTYPE WHERE RWTYPEKEY = @p0", key).Rows[0][0]);
			Assert.Equal(code, s.Node("Tree1", "Roadway." + key).DisplayText);

			s.Post("EditRoadwayTypeRule", "Tree1", "Roadway." + key);
			s.Show();
			Assert.Equal(code, s.Comp<IRoadwayType>("RoadwayType").RoadwayType);
			// Saving the type's own code again updates its description rather than being refused
			// as a duplicate.
			s.Post("CreateRoadwayTypeSaveRule", "button1", null, "ebRWtypeCode=" + code, "ebDescription=Arterial road");
			Assert.Equal(1, Session.Count("RWTYPE", "RWTYPEKEY = @p0 AND DESCRIPT = 'Arterial road'", key));

			// The delete takes effect on the post itself, removing both the row and its tree node.
			s.Post("DeleteRoadwayTypeRule", "Tree1", "Roadway." + key);
			Assert.Equal(0, Session.Count("RWTYPE", "RWTYPEKEY = @p0", key));
			Assert.Null(s.Node("Tree1", "Roadway." + key));
		}

		[Fact]
		public void ASecondTypeWithTheSameCodeIsRefused()
		{
			Session s = Definitions();
			string code = Session.Unique("DU");
			CreateType(s, code, "First");
			// The second save is refused: the dialog stays current and the message beside the code
			// box names the code.
			CreateType(s, code, "Second");
			Assert.IsType<CreateRoadwayTypeApplet>(s.Current);
			Assert.Contains(code, s.Message("ebRWtypeCode"));
			Assert.Equal(1, Session.Count("RWTYPE", "RWTYPE = @p0", code));
		}

		[Fact]
		public void ATypeInUseIsNotDeleted()
		{
			Session s = Definitions();
			int key = CreateType(s, Session.Unique("IU"), "In use");
			IRoadway roadway = new Welririx.AssetManagement.Roadway.Roadway { ID = Session.Unique("RW") };
			roadway.RoadwayDefinition.RoadwayTypeKey = key;
			// The roadway referring to the type blocks its delete; the refusal is the host's last
			// message and the row remains.
			roadway.Add();
			s.Post("DeleteRoadwayTypeRule", "Tree1", "Roadway." + key);
			Assert.Equal(1, Session.Count("RWTYPE", "RWTYPEKEY = @p0", key));
			Assert.Contains("cannot be deleted", s.Host.Messages.Last());
		}
	}
}
