/*
 * Event data holding a single DoFreeze flag for a restart request.
 */
namespace ZenreTix.MailLink
{
   public class RequireRestartEventArgs
   {
      public bool DoFreeze { get; set; }
   }
}
