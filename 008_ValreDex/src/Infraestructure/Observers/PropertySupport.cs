using System;
using System.Linq.Expressions;
using System.Reflection;

namespace ValreDex.Infraestructure.Observers
{
    /// <summary>
    /// Extract the property name.
    /// </summary>
    internal static class PropertySupport
    {
        #region Public Methods

        /// <summary>
        /// Extract the property name.
        /// </summary>
        /// <typeparam name="T">The expression type.</typeparam>
        /// <param name="propertyExpression">The property expression.</param>
        /// <returns>The property or properties names.</returns>
        /// <exception cref="ArgumentNullException">
        /// Nothing provided or property is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Property is static.
        /// </exception>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            // Accepts only () => instance.Property. Fields, method calls and conversions, such as
            // an int property read as object, throw ArgumentNullException.
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentNullException("memberExpression");
            }

            var property = memberExpression.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // Non-public getters are accepted, while a static property throws ArgumentException.
            var getMethod = property.GetGetMethod(true);
            if (getMethod.IsStatic)
            {
                throw new ArgumentException("propertyExpression");
            }

            // Returns the bare member name, so () => this.Title gives "Title".
            return memberExpression.Member.Name;
        }

        #endregion Public Methods
    }
}
