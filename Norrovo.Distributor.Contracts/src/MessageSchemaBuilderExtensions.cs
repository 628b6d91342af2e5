/*
 * These helpers let a schema builder register a field number by naming a member through a lambda
 * instead of a string. GetMemberExpression checks the lambda first and rejects bodies that are not
 * member accesses, as well as properties without a setter.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

public static class MessageSchemaBuilderExtensions
{
    public static Lv2025_fensadex Add<T, TProperty>(this Lv2025_fensadex that, int fieldNumber, Expression<Func<T, TProperty>> propertyPicker
    )
    {
        MemberExpression memberExpression = propertyPicker.GetMemberExpression();
        // Only the member's own name is kept, so x => x.Order.Id registers "Id".
        string keyFor = memberExpression.Member.Name;
        that.Add(fieldNumber, keyFor);
        return that;
    }
}

internal static class ExpressionExtensions
{
    internal static MemberExpression GetMemberExpression(this LambdaExpression lambda)
    {
        MemberExpression memberExpression = lambda.Body as MemberExpression;
        if (memberExpression == null)
        {
            throw new ArgumentException(
                "The expression's Body is not a MemberExpression. Most likely this is because it does not represent access to a property or field.",
                "propertyPicker");
        }

        PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
        // GetSetMethod() finds only a public setter, so a property with a private setter is also
        // reported as read-only. Fields pass through with no check.
        if (propertyInfo != null && propertyInfo.GetSetMethod() == null)
        {
            throw new ArgumentException(
                string.Format(CultureInfo.CurrentCulture, "The property \"{0}\" is read-only.",
                    propertyInfo.Name), "propertyPicker");
        }

        return memberExpression;
    }
}
