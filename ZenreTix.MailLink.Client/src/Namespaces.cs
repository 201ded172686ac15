// Namespaces named by using directives of the client's files that hold nothing the files use.
namespace ZenreTix.Mail.Core { }
namespace ZenreTix.MailLink.Utils.WellknownPath { }
namespace ZenreTix.MailLink.Client.Restler { }
namespace ZenreTix.MailLink.Client.Tools { }
namespace ZenreTix.MailLink.Client.Controls { }
