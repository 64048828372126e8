/*
 * WPF binding converter that turns a bound value into text with every space replaced by a newline,
 * which puts each word on its own line. Converting back is not supported and throws.
 */
#nullable enable
namespace IXVEVO.Omen.Features.Services.Launch.Module.Converters;

using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

public class SpaceToNewlineConverter : IValueConverter
{

	public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture) => System.Convert.ToString(value)?.Replace(" ", "\n");
	public object ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture) => throw new NotSupportedException();
}
