using System;
using System.Linq.Expressions;
using System.Reflection;

namespace ZenreTix.MailLink.ClientConfiguration
{
    /// <summary>
    ///     Helpers for extracting values from Linq expressions.
    /// </summary>
    internal static class ExpressionHelper
    {
        /// <summary>
        ///     Extracts the property info from a property expression.
        /// </summary>
        /// <example>
        ///     <code>var propInfo = ExpressionHelper.GetPropertyInfo&lt;Person>(i => i.Name);</code>
        /// </example>
        /// <typeparam name="T">An Entity-object</typeparam>
        /// <param name="accessor">An expression like <code>e => e.Name</code></param>
        /// <returns>A PropertyInfo object</returns>
        public static PropertyInfo GetPropertyInfo<T>(Expression<Func<T, object>> accessor)
        {
            return GetPropertyInfo((Expression) accessor);
        }

        private static PropertyInfo GetPropertyInfo(Expression expr)
        {
            if (expr is LambdaExpression)
                return GetPropertyInfo(((LambdaExpression) expr).Body);
            if (expr.NodeType == ExpressionType.Convert)
                return GetPropertyInfo(((UnaryExpression) expr).Operand);
            if (expr.NodeType == ExpressionType.MemberAccess)
            {
                return (PropertyInfo) ((MemberExpression) expr).Member;
            }
            throw new InvalidOperationException("Unsupported expression-type used.");
        }
    }
}
