/*
 * Exposes the inherited ResourceStrings through an instantiable, parameterless subclass.
 */
namespace ZenreTix.Mail
{
    public class Resource : ResourceStrings
    {
        public Resource() : base()
        {
        }

    }
}
