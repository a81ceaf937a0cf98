<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.FeatureGroupEditor" %>
<w:DropDownBox runat="server" ID="GroupDDB" Caption="Group (choose one, or type a new name)" Editable="true" ChangeRule="ChangeFeatureGroup" />
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Group">
    <w:MenuCommand runat="server" ID="menuCommand1" DisplayText="Save as a new global group" ServerRule="SaveNewGroup" Parameter="Global" />
    <w:MenuCommand runat="server" ID="menuCommand2" DisplayText="Save as a new personal group" ServerRule="SaveNewGroup" Parameter="Personal" />
    <w:MenuCommand runat="server" ID="menuCommand3" DisplayText="Save the changes (name and features)" ServerRule="ModifyGroup" />
    <w:MenuCommand runat="server" ID="menuCommand4" DisplayText="Delete" ServerRule="DeleteGroup" />
  </w:Button>
  <w:Button runat="server" ID="button3" Text="Close" ServerRule="CloseRule" />
</w:NavigationBar>
<w:Grid runat="server" ID="FeatGrid" MultiSelect="true" Title="The group's features (checked), in their order">
  <w:GridColumn runat="server" ID="gcOrder" InternalColumnID="Order" Bind="gcOrder" HeaderText="Order" DataType="Int32" Editable="true" />
  <w:GridColumn runat="server" ID="featGroup" Bind="featGroup" HeaderText="Group" />
  <w:GridColumn runat="server" ID="rwTypeCode" Bind="rwTypeCode" HeaderText="Roadway type" />
  <w:GridColumn runat="server" ID="featCode" Bind="featCode" HeaderText="Code" />
  <w:GridColumn runat="server" ID="featType" Bind="featType" HeaderText="Description" />
  <w:GridColumn runat="server" ID="featTypeKey" Bind="featTypeKey" DataType="Int32" Hidden="true" />
</w:Grid>
