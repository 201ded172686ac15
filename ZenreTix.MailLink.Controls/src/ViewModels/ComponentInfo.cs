// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace

namespace ZenreTix.MailLink.Controls.ViewModels;

public class ComponentInfo
{
    public string Name { get; set; }
    public string Version { get; set; }

    public override string ToString()
    {
        return $"{Name} ({Version})";
    }
}
