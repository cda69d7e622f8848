// Stand-in for Plugin.Iconize's Iconize (the registry of icon font modules), from its callers:
// App registers its modules once with Iconize.With(...).With(...).
using System.Collections.Generic;

namespace Plugin.Iconize
{
    /// <summary>An icon font: the prefix its icon names start with ("fas-user" belongs to "fas").</summary>
    public interface IIconModule
    {
        string Prefix { get; }
    }

    public static class Iconize
    {
        private static readonly List<IIconModule> modules = new List<IIconModule>();

        /// <summary>Registers a module (once per prefix) and returns a chain for the next one.</summary>
        public static IconizeChain With(IIconModule module)
        {
            lock (modules)
            {
                if (!modules.Exists(m => m.Prefix == module.Prefix))
                {
                    modules.Add(module);
                }
            }
            return IconizeChain.Instance;
        }
    }

    /// <summary>Lets registrations chain: Iconize.With(a).With(b).</summary>
    public sealed class IconizeChain
    {
        internal static readonly IconizeChain Instance = new IconizeChain();
        private IconizeChain() { }

        public IconizeChain With(IIconModule module)
        {
            return Iconize.With(module);
        }
    }
}
