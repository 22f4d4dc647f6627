// Stand-in for the Kakera image picker plug-in (not its code): src/ only names its namespace.
namespace Kakera
{
	internal static class Placeholder { }
}
