// Namespace that SimulationInstanceBehaviour imports; it uses no type from it, so it only has to exist.
namespace Utils
{
}
