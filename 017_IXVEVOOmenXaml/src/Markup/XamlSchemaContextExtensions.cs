using System.Xaml;

namespace IXVEVO.Omen.Xaml.Markup;

/// <summary>
/// Generic shortcuts for looking up XAML types and members in a schema context.
/// </summary>
internal static class XamlSchemaContextExtensions
{
    internal static XamlType GetXamlType<T>(this XamlSchemaContext xamlSchemaContext) => xamlSchemaContext.GetXamlType(typeof(T));

    internal static XamlMember GetXamlMember<T>(this XamlSchemaContext xamlSchemaContext, string memberName) => xamlSchemaContext.GetXamlType<T>().GetMember(memberName);
}
