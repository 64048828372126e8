// Stand-in for Prism.DryIoc 7.2 (Prism.DryIoc.Wpf): PrismApplication on a DryIoc container.
using CommonServiceLocator;
using DryIoc;
using Prism.DryIoc.Ioc;
using Prism.Ioc;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication()
        {
        }

        protected virtual Rules CreateContainerRules() => Rules.Default.WithAutoConcreteTypeResolution()
            .With(Made.Of(FactoryMethod.ConstructorWithResolvableArguments))
            .WithDefaultIfAlreadyRegistered(IfAlreadyRegistered.Replace);

        protected override IContainerExtension CreateContainerExtension() => new DryIocContainerExtension(new global::DryIoc.Container(CreateContainerRules()));

        protected override void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            base.RegisterRequiredTypes(containerRegistry);
            containerRegistry.RegisterSingleton<IServiceLocator, DryIocServiceLocatorAdapter>();
        }
    }
}
