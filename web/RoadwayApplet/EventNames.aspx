<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.EventNames" %>
<w:Grid runat="server" ID="calcGrid" KeyColumn="gridHandlerKey" Selectable="true" EditRule="EditCalculation" DeleteRule="DeleteCalculation">
  <w:GridColumn runat="server" ID="gridHandlerKey" Bind="gridHandlerKey" Hidden="true" />
  <w:GridColumn runat="server" ID="gridHandlerName" Bind="gridHandlerName" HeaderText="Handler" />
</w:Grid>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Add" ServerRule="AddNewCalculation" />
  <w:Button runat="server" ID="selectButton" Text="Select" ServerRule="SelectedCalculation" />
  <w:Button runat="server" ID="cancelButton" Text="Cancel" ServerRule="CancelCalculation" />
</w:NavigationBar>
