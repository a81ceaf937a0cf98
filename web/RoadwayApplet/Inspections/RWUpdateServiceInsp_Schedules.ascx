<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.RWUpdateServiceInsp_Schedules" %>
<w:TabPage runat="server" ID="tpInfo" Caption="Schedules (kept by the work-management module, not part of this host)">
  <w:Grid runat="server" ID="gEmpSchedule" Title="Employees" />
  <w:Grid runat="server" ID="gRWSchedule" Title="Roadways" />
  <w:Grid runat="server" ID="gPeqSchedule" Title="Plant equipment" />
  <w:Grid runat="server" ID="gEqSchedule" Title="Equipment" />
  <w:Grid runat="server" ID="gVehSchedule" Title="Vehicles" />
  <w:Grid runat="server" ID="gFeqSchedule" Title="Fleet equipment" />
</w:TabPage>
