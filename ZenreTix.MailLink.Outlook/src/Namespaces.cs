// Namespaces that files of this part import and take nothing from (nothing of them is in the repo).
namespace ZenreTix.Mail.Utils.IO { }
namespace ZenreTix.MailLink.Core.Exceptions { }
