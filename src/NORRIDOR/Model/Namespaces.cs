// NetworksHandling.cs imports these namespaces without using a type of them.
namespace NORRIDOR.Model.Classes { internal static class NamespacePlaceholder { } }
namespace NORRIDOR.Model.Classes.Windows { internal static class NamespacePlaceholder { } }
namespace NORRIDOR.Model.Organization { internal static class NamespacePlaceholder { } }
namespace NORRIDOR.Model.Tasks { internal static class NamespacePlaceholder { } }
