/*
 * Pairs a registry root key with the name of a parent key.
 */
using Microsoft.Win32;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public interface IRegistrySpec
    {
        RegistryKey RootKey { get; }

        string ParentKeyName { get; }
    }
}
