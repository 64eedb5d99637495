// Namespaces that the Billing files import and that hold nothing of their own yet.
namespace Welririx.BillingCommon { }
namespace Welririx.Billing.Definitions { }
