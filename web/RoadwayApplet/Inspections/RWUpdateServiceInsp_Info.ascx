<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.RWUpdateServiceInsp_Info" %>
<w:TabPage runat="server" ID="tpInfo" Caption="Information">
  <w:GroupBox runat="server" ID="scheduleGroupBox" Caption="Schedule">
    <w:EditBox runat="server" ID="scheduledDateEditBox" Caption="Scheduled" Bind="ServiceInsp.ScheduledDateTime" DataType="DateTime" />
    <w:EditBox runat="server" ID="startDateEditBox" Caption="Started" Bind="ServiceInsp.StartDateTime" DataType="DateTime" />
    <w:EditBox runat="server" ID="completedDateEditBox" Caption="Completed" Bind="ServiceInsp.CompletedDateTime" DataType="DateTime" />
    <w:EditBox runat="server" ID="completedByEditBox" Caption="Completed by" Bind="ServiceInsp.CompletedBy" />
  </w:GroupBox>
  <w:Grid runat="server" ID="GridIndexes" KeyColumn="gridIndexKey" Title="Condition indexes">
    <w:GridColumn runat="server" ID="gcIndexKey" Bind="gridIndexKey" Hidden="true" />
    <w:GridColumn runat="server" ID="gcOrder" Bind="gridOrder" HeaderText="Order" />
    <w:GridColumn runat="server" ID="gcIndexType" Bind="gridIndexType" HeaderText="Index" />
    <w:GridColumn runat="server" ID="gcRating" Bind="gridRating" HeaderText="Rating" />
    <w:GridColumn runat="server" ID="gcFrom" Bind="gcFrom" HeaderText="From" />
    <w:GridColumn runat="server" ID="gcTo" Bind="gcTo" HeaderText="To" />
    <w:GridColumn runat="server" ID="gcUOM" Bind="gcUOM" HeaderText="in" />
  </w:Grid>
</w:TabPage>
