/*
 * Abstracts reading and writing typed values in a settings store, with bool results that report
 * success.
 */
namespace IXVEVO.Omen.Core.Utilities
{
	public interface IOmenCommandCenterRegistry
	{
		bool TryGetValueFromSettings<T>(string keyName, out T value, T defaultValue = default(T));
		bool TrySetValueToSettings<T>(string keyName, T value);
	}
}
