// Stand-in for the Welririx platform: namespaces that the Billing files import without using anything
// from them. Each holds one internal marker class so that the namespace exists.
namespace Welririx.Core.Logging { internal static class NamespaceMarker { } }
namespace Welririx.Core.ConfigurationNew.Derived.BatchProcessing { internal static class NamespaceMarker { } }
namespace Welririx.Core.Business.NullValues { internal static class NamespaceMarker { } }
namespace Welririx.Core.AccessControl { internal static class NamespaceMarker { } }
namespace Welririx.Core.Client { internal static class NamespaceMarker { } }
namespace Welririx.Core.ServerApplication { internal static class NamespaceMarker { } }
namespace Welririx.WorkflowServices { internal static class NamespaceMarker { } }
namespace Welririx.BatchProcessing { internal static class NamespaceMarker { } }
namespace Welririx.Search { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Grid { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.BaseClasses.Client { internal static class NamespaceMarker { } }
