// Stand-in for DigitalRuby.PyroParticles: src/ only imports the namespace and uses no type from it, so it only has to exist: an
// empty type makes it one in the built assembly.
namespace DigitalRuby.PyroParticles
{
	internal static class Namespace { }
}
