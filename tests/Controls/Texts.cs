using System.Globalization;
using System.Reflection;
using System.Resources;
using ZenreTix.Mail;

namespace ZenreTix.Tests.Controls
{
    /// <summary>
    /// The view models read ResourceStrings in their constructors. Where ZenreTix.Mail is built
    /// without its texts (Resource/ResourceStrings.resx comes with the resources work), the keys
    /// stand in for them, so that the rules can be tested on their own; with the texts embedded
    /// this does nothing.
    /// </summary>
    internal static class Texts
    {
        private class KeyNames : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture) { return name; }
        }

        public static void Ensure()
        {
            var assembly = typeof(ResourceStrings).Assembly;
            if (assembly.GetManifestResourceInfo("ZenreTix.Mail.Resource.ResourceStrings.resources") == null)
            {
                typeof(ResourceStrings).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new KeyNames());
            }
        }
    }
}
