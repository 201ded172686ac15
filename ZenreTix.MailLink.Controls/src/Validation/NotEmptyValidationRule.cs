using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreTix.MailLink.Controls.Validation
{
    /// <summary>
    /// Marks a text field that is blank after trimming, as the archive dialogs require a subject
    /// and a description. Run it at ValidationStep UpdatedValue, so that the view model still
    /// receives the blank text (and disables its command); WPF then hands in the binding, whose
    /// target holds the text.
    /// </summary>
    public class NotEmptyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var expression = value as BindingExpression;
            if (expression != null)
            {
                value = expression.Target.GetValue(expression.TargetProperty);
            }

            return string.IsNullOrWhiteSpace(value as string)
                ? new ValidationResult(false, null)
                : ValidationResult.ValidResult;
        }
    }
}
