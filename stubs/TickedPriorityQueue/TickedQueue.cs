// Stand-in for TickedPriorityQueue: src/ only imports the namespace and uses no type from it, so it only has to exist: an
// empty type makes it one in the built assembly.
namespace TickedPriorityQueue
{
	internal static class Namespace { }
}
