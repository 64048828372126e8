namespace IXVEVO.Omen.Xaml.Localization;

public sealed class ObservableCultureSingleton : AbstractSingleton<ObservableCultureSingleton, IObservableCulture>
{
	public ObservableCultureSingleton() : base(new ObservableCulture())
	{

	}
}
