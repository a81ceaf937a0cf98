<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.PrefsInspectionSection" %>
<w:SearchRange runat="server" ID="InspectionRange" Caption="Inspection dates">
  <w:EditBox runat="server" ID="ebInspFrom" Caption="from" />
  <w:EditBox runat="server" ID="ebInspTo" Caption="to" />
</w:SearchRange>
<w:CheckBox runat="server" ID="cbShowIncInsp" Text="Show incomplete inspections" />
<w:CheckBox runat="server" ID="cbShowCompletedInsp" Text="Show completed inspections" />
<w:CheckBox runat="server" ID="cbShowInspScheds" Text="Show inspection schedules" />
<w:CheckBox runat="server" ID="cbShowAttachInsp" Text="Show the inspections of attached assets" ChangeRule="OnChangeInspectionsGrid" />
<w:CheckBox runat="server" ID="cbShowAttachIS" Text="Show the inspection schedules of attached assets" ChangeRule="OnChangeInspectionsGrid" />
<w:CheckBox runat="server" ID="cbLimitedByInspType" Text="Only these inspection types" ChangeRule="OnLimitedByInspectionTypeRule" />
<w:UserControlContainer runat="server" ID="UCCInspectionTypeGrid" />
