/*
 * Contract for a list source that exposes items and accepts a text filter.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Mdo.Completers
{
    public interface IMdoListSource
    {
        ICollection<MdoItem> Items { get; }
        void ApplyFilter(string text);
    }
}
