/*
 * Passes a newly created StringVisibilityInverseConverter to the AbstractSingleton base
 * constructor.
 */
namespace IXVEVO.Omen.Xaml.Converters;

public sealed class StringVisibilityInverseConverterSingleton : AbstractSingleton<StringVisibilityInverseConverterSingleton, StringVisibilityInverseConverter>
{
    public StringVisibilityInverseConverterSingleton() : base(new()) { }
}
