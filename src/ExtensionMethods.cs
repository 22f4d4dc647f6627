// The game's own extension methods; Tank, Torpedo and UIPage import the namespace, and none of its
// members is called.
namespace ExtensionMethods
{
    public static class Extensions
    {
    }
}
