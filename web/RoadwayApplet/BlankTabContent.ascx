<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.BlankTabContent" %>
