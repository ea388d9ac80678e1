// Stand-in for namespaces of outside libraries that the scripts only import (Lean Touch, Lean
// Common, I2 Localization, sunny utilities, Common). A namespace only exists in a compiled
// assembly through a type, so each holds one internal marker type.
namespace Lean.Touch
{
    internal static class NamespaceMarker
    {
    }
}

namespace Lean.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace I2.Loc
{
    internal static class NamespaceMarker
    {
    }
}

namespace sunny.Utilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common
{
    internal static class NamespaceMarker
    {
    }
}
