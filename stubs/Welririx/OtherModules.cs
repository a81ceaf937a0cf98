// Stand-in for other modules of the host (work management, CRM, CDR): declarations only. The module's code that uses them stands behind licence checks that always refuse, so none of it runs.
using System;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.WorkManagement
{
	// IWorkOrder: see AssetManagement/BaseAsset.cs.
	public interface IWorkOrderCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where);
	}

	public class WorkOrderCollection : ComponentCollection<IWorkOrder>, IWorkOrderCollection
	{
		public Result Load(DBOperativeCollection join, DBOperativeCollection where) => Result.Failure;
	}

	public interface IActivityDefinition : IComponent
	{
		int ActivityDefinitionKey { get; set; }
		string ActivityCode { get; }
		string Description { get; }
	}

	public interface IActivityDefinitionCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class ActivityDefinition : Component, IActivityDefinition
	{
		public int ActivityDefinitionKey { get; set; }
		public string ActivityCode { get; set; }
		public string Description { get; set; }
	}

	public class ActivityDefinitionCollection : ComponentCollection<IActivityDefinition>, IActivityDefinitionCollection
	{
		public Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order) => Result.Failure;
	}

	public class CreateWorkOrderApplet : StandInApplet { }
}

namespace Welririx.CRM
{
	public interface IServiceRequest : IComponent
	{
		IServiceRequestType RequestType { get; }
		IAsset Asset { get; }
		int ServiceRequestNumber { get; }
		DateTime ResolvedDateTime { get; }
		DateTime ScheduledStartDateTime { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface IServiceRequestCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where);
	}

	public class ServiceRequestCollection : ComponentCollection<IServiceRequest>, IServiceRequestCollection
	{
		public Result Load(DBOperativeCollection join, DBOperativeCollection where) => Result.Failure;
	}

	public interface IServiceRequestType : IComponent
	{
		int RequestTypeKey { get; set; }
		string RequestType { get; }
		string RequestDescription { get; }
	}

	public interface IServiceRequestTypeCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class ServiceRequestType : Component, IServiceRequestType
	{
		public int RequestTypeKey { get; set; }
		public string RequestType { get; set; }
		public string RequestDescription { get; set; }
	}

	public class ServiceRequestTypeCollection : ComponentCollection<IServiceRequestType>, IServiceRequestTypeCollection
	{
		public Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order) => Result.Failure;
	}

	public class TakeACallApplet : StandInApplet { }
}

namespace Welririx.CDR
{
	public enum CDRProductFamily { Building, BusinessLicense, Case, CodeEnforcement, LAB, License, Licensing, Planning, Project, Roadway, Use }

	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		bool ShowAsset { get; }
	}

	/// <summary>A product family's template: the CDR module is not part of this host, so no family has one.</summary>
	public class TemplateSetup : Component, ITemplateSetup
	{
		public CDRProductFamily CDRProductFamily { get; set; }
		public bool ShowAsset { get { return false; } }
		public override Result Load() { return Result.NoDataFound; }
	}
}

namespace Welririx.CDR.Building
{
	public interface IBuildingApplication : IComponent
	{
		int BuildingApplicationKey { get; }
		IApplicationType ApplicationType { get; }
		IAsset Asset { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface IBuildingApplicationCollection : IComponentCollection { }
	/// <summary>A place (asset) an application is also about.</summary>
	public interface IAssociatedProperty : IComponent { IBuildingApplication BuildingApplication { get; } }
	public interface IAssociatedPropertyCollection : IComponentCollection { }

	public interface IApplicationType : IComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; }
		string Description { get; }
	}

	public interface IApplicationTypeCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class BuildingApplet : StandInApplet { }
}

namespace Welririx.CDR.BusinessLicense
{
	public interface ILicenseApplication : IComponent
	{
		int LicenseKey { get; }
		ILicenseType LicenseType { get; }
		IAsset Asset { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface ILicenseApplicationCollection : IComponentCollection { }
	/// <summary>A place (asset) an application is also about.</summary>
	public interface IAssociatedProperty : IComponent { ILicenseApplication LicenseApplication { get; } }
	public interface IAssociatedPropertyCollection : IComponentCollection { }

	public interface ILicenseType : IComponent
	{
		int LicenseTypeKey { get; set; }
		string LicenseType { get; }
		string Description { get; }
	}

	public interface ILicenseTypeCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class BusinessLicenseApplet : StandInApplet { }
}

namespace Welririx.CDR.CodeEnforcement
{
	public interface ICase : IComponent
	{
		int CaseKey { get; }
		ICaseType CaseType { get; }
		IAsset Asset { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface ICaseCollection : IComponentCollection { }
	/// <summary>A place (asset) an application is also about.</summary>
	public interface IAssociatedProperty : IComponent { ICase Case { get; } }
	public interface IAssociatedPropertyCollection : IComponentCollection { }

	public interface ICaseType : IComponent
	{
		int CaseTypeKey { get; set; }
		string CaseType { get; }
		string Description { get; }
	}

	public interface ICaseTypeCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class CreateCodeEnforcementApplet : StandInApplet { }
}

namespace Welririx.CDR.Planning
{
	public interface IPlanningApplication : IComponent
	{
		int PlanningApplicationKey { get; }
		IApplicationType ApplicationType { get; }
		IAsset Asset { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface IPlanningApplicationCollection : IComponentCollection { }
	/// <summary>A place (asset) an application is also about.</summary>
	public interface IAssociatedProperty : IComponent { IPlanningApplication PlanningApplication { get; } }
	public interface IAssociatedPropertyCollection : IComponentCollection { }

	public interface IApplicationType : IComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; }
		string Description { get; }
	}

	public interface IApplicationTypeCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class PlanningApplet : StandInApplet { }
}

namespace Welririx.CDR.Project
{
	public interface IProjectApplication : IComponent
	{
		int ProjectApplicationKey { get; }
		IApplicationType ApplicationType { get; }
		IAsset Asset { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface IProjectApplicationCollection : IComponentCollection { }
	/// <summary>A place (asset) an application is also about.</summary>
	public interface IAssociatedProperty : IComponent { IProjectApplication ProjectApplication { get; } }
	public interface IAssociatedPropertyCollection : IComponentCollection { }

	public interface IApplicationType : IComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; }
		string Description { get; }
	}

	public interface IApplicationTypeCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class ProjectApplet : StandInApplet { }
}

namespace Welririx.CDR.Use
{
	public interface IUseApplication : IComponent
	{
		int UseApplicationKey { get; }
		IApplicationType ApplicationType { get; }
		IAsset Asset { get; }
		DateTime StartDate { get; }
		DateTime FinalizedDateTime { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface IUseApplicationCollection : IComponentCollection { }
	/// <summary>A place (asset) an application is also about.</summary>
	public interface IAssociatedProperty : IComponent { IUseApplication UseApplication { get; } }
	public interface IAssociatedPropertyCollection : IComponentCollection { }

	public class UseApplicationCollection : ComponentCollection<IUseApplication>, IUseApplicationCollection { }

	public interface IApplicationType : IComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; }
		string Description { get; }
	}

	public interface IApplicationTypeCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order);
	}

	public class ApplicationType : Component, IApplicationType
	{
		public int ApplicationTypeKey { get; set; }
		string IApplicationType.ApplicationType => null; // a member cannot take its class's name
		public string Description { get; set; }
	}

	public class ApplicationTypeCollection : ComponentCollection<IApplicationType>, IApplicationTypeCollection
	{
		public Result Load(DBOperativeCollection join, DBOperativeCollection where, DBOperativeCollection order) => Result.Failure;
	}

	public class UseApplet : StandInApplet { }
}
