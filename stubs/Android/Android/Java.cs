// Stand-in for Mono.Android's Java.Lang / Java.Util namespaces: the base of every Java-side object.
// Java.Util only exists so that the head's `using Java.Util;` resolves; nothing from it is called.
namespace Java.Lang
{
    /// <summary>Base of every object that lives on the Java side of Android.</summary>
    public class Object
    {
    }
}

namespace Java.Util
{
    /// <summary>Keeps the namespace present; the head imports it without using a member.</summary>
    internal static class NamespaceMarker
    {
    }
}
