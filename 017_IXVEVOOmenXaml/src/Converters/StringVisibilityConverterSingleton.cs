/*
 * Passes a newly created StringVisibilityConverter to the AbstractSingleton base constructor.
 */
namespace IXVEVO.Omen.Xaml.Converters;

public sealed class StringVisibilityConverterSingleton : AbstractSingleton<StringVisibilityConverterSingleton, StringVisibilityConverter>
{
    public StringVisibilityConverterSingleton() : base(new()) { }
}
