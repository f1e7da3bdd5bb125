// Stand-in for System.Web.Optimization, whose NuGet package is not served here: only what
// BundleConfig and the start call. It keeps the bundles that are added, with their files;
// it does not bundle, minify or serve them.
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public readonly string Path;
        public readonly List<string> Files = new List<string>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public Bundle Include(params string[] virtualPaths)
        {
            Files.AddRange(virtualPaths);
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle> { }

    public static class BundleTable
    {
        public static readonly BundleCollection Bundles = new BundleCollection();
    }
}
