<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.DetailPageDialog" %>
<w:RadioButtonArray runat="server" ID="rbaDetail">
  <w:DropDownItem runat="server" Text="Create a new page" Value="1" />
  <w:DropDownItem runat="server" Text="Edit the page" Value="2" />
  <w:DropDownItem runat="server" Text="Select an existing page" Value="3" />
  <w:DropDownItem runat="server" Text="Clear the page" Value="4" />
</w:RadioButtonArray>
<w:NavigationBar runat="server" ID="nbDetail">
  <w:Button runat="server" ID="btnNext" Text="Next" ServerRule="OnNext" />
  <w:Button runat="server" ID="btnCancel" Text="Cancel" ServerRule="CloseRule" />
</w:NavigationBar>
