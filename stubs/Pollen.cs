// Stand-in for the Pollen namespace: eight scripts import it and use nothing from it. A namespace
// from another assembly is visible only through a type in it, hence the empty internal marker.
namespace Pollen
{
    internal static class Marker
    {
    }
}
