/*
 * Compares URLs with optional looseness: scheme and port must match, host may be ignored, and path
 * plus query may be a case-insensitive prefix match. The string overloads parse into Uri and
 * delegate to the Uri overload, which checks in order and returns at the first difference.
 * GetHashCode throws NotSupportedException, so the comparer serves direct Equals calls but not
 * hashed collections.
 */
using System;
using System.Collections.Generic;

namespace ZenreTix.MailLink.Utils
{
   public class FlexibleUrlComparer : IEqualityComparer<string>, IEqualityComparer<Uri>
   {
      public bool Equals(string url1, string url2)
      {
         return Equals(url1, url2, false, false);
      }

      public bool Equals(Uri url1, Uri url2)
      {
         return Equals(url1, url2, false, false);
      }

      /// <summary>
      /// Both strings must be absolute URIs; new Uri throws on null or relative input before any
      /// comparison.
      /// </summary>
      public bool Equals(string url1, string url2, bool allowPartial = false, bool allowHostChange = false)
      {
         return Equals(new Uri(url1), new Uri(url2), allowPartial, allowHostChange);
      }

      public bool Equals(Uri url1, Uri url2, bool allowPartial = false, bool allowHostChange = false)
      {

         if (url1 == url2)
         {
            return true;
         }

         if (StringNotEqual(url1.Scheme, url2.Scheme)) //http or https
         {
            return false;
         }

         if (!allowHostChange && StringNotEqual(url1.Host, url2.Host))
         {
            return false;
         }

         if (url1.Port != url2.Port)
         {
            return false;
         }

         if (!allowPartial)
         {
            if (StringNotEqual(url1.PathAndQuery, url2.PathAndQuery))
            {
               return false;
            }
         }
         else
         {
            // Partial mode is one-way: url1's path and query must start with url2's, ignoring
            // case, e.g. "/crm/a.svc?x=1" matches "/crm/" but not the reverse.
            if (StringNotEqualOrSubstring(url1.PathAndQuery, url2.PathAndQuery))
            {
               return false;
            }
         }

         return true;
      }

      int IEqualityComparer<string>.GetHashCode(string obj)
      {
         throw new NotSupportedException("Explicitly not implemented!");
      }

      int IEqualityComparer<Uri>.GetHashCode(Uri obj)
      {
         throw new NotSupportedException("Explicitly not implemented!");
      }

      static bool StringNotEqual(string string1, string string2)
      {
         return !string.Equals(string1, string2, StringComparison.InvariantCultureIgnoreCase);
      }
      static bool StringNotEqualOrSubstring(string string1, string string2)
      {
         if (string2 == null)
         {
            return false;
         }

         return !(string1.IndexOf(string2, StringComparison.InvariantCultureIgnoreCase) == 0);
      }
   }

}
