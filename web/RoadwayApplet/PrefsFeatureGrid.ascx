<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.PrefsFeatureGrid" %>
<w:DropDownBox runat="server" ID="GroupDDB" Caption="Start from the group" ChangeRule="ChangeFeatureGroup">
  <w:DropDownItem runat="server" ID="dropDownItem1" Text="(the features shown now)" Value="-1" />
</w:DropDownBox>
<w:Button runat="server" ID="Button1" Text="Edit groups" ServerRule="EditGroupsRule" />
<w:Grid runat="server" ID="FeatGrid" KeyColumn="featID" MultiSelect="true" Title="Features shown, in their order">
  <w:GridColumn runat="server" ID="gcOrder" InternalColumnID="Order" Bind="gcOrder" HeaderText="Order" DataType="Int32" Editable="true" />
  <w:GridColumn runat="server" ID="featGroup" Bind="featGroup" HeaderText="Group" />
  <w:GridColumn runat="server" ID="featCode" Bind="featCode" HeaderText="Code" />
  <w:GridColumn runat="server" ID="featType" Bind="featType" HeaderText="Description" />
  <w:GridColumn runat="server" ID="featTypeKey" Bind="featTypeKey" DataType="Int32" Hidden="true" />
</w:Grid>
