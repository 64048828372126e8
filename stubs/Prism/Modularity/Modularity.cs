// Stand-in for Prism 7.2 (Prism.Core, Prism.Wpf): modules, module catalog and module manager. Modules are
// created through the container and initialized after the modules they depend on.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public enum ModuleState
    {
        NotStarted,
        Initializing,
        Initialized
    }

    public interface IModuleInfo
    {
        Collection<string> DependsOn { get; set; }

        InitializationMode InitializationMode { get; set; }

        string ModuleName { get; set; }

        string ModuleType { get; set; }

        ModuleState State { get; set; }
    }

    public class ModuleInfo : IModuleInfo
    {
        public ModuleInfo(string name, string type)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>();
        }

        public Collection<string> DependsOn { get; set; }

        public InitializationMode InitializationMode { get; set; }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public ModuleState State { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        IModuleCatalog AddModule(IModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleInfo> _modules = new List<IModuleInfo>();

        public IEnumerable<IModuleInfo> Modules => _modules;

        public virtual IModuleCatalog AddModule(IModuleInfo moduleInfo)
        {
            if (_modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
            {
                throw new InvalidOperationException($"A module with the name '{moduleInfo.ModuleName}' has already been added to the module catalog.");
            }
            _modules.Add(moduleInfo);
            return this;
        }
    }

    public static class IModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode = InitializationMode.WhenAvailable) where T : IModule =>
            catalog.AddModule<T>(typeof(T).Name, mode);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name) where T : IModule =>
            catalog.AddModule<T>(name, InitializationMode.WhenAvailable);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, InitializationMode mode) where T : IModule =>
            catalog.AddModule(new ModuleInfo(name, typeof(T).AssemblyQualifiedName) { InitializationMode = mode });
    }

    public interface IModuleManager
    {
        void Run();

        void LoadModule(string moduleName);
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog _moduleCatalog;
        private readonly IContainerExtension _containerExtension;

        public ModuleManager(IModuleCatalog moduleCatalog, IContainerExtension containerExtension)
        {
            _moduleCatalog = moduleCatalog;
            _containerExtension = containerExtension;
        }

        public void Run()
        {
            foreach (var moduleInfo in _moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList())
            {
                Load(moduleInfo);
            }
        }

        public void LoadModule(string moduleName)
        {
            var moduleInfo = _moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (moduleInfo == null)
            {
                throw new InvalidOperationException($"Module {moduleName} was not found in the catalog.");
            }
            Load(moduleInfo);
        }

        private void Load(IModuleInfo moduleInfo)
        {
            if (moduleInfo.State == ModuleState.Initialized) return;
            if (moduleInfo.State == ModuleState.Initializing)
            {
                throw new InvalidOperationException($"A cyclic dependency was found at module {moduleInfo.ModuleName}.");
            }
            moduleInfo.State = ModuleState.Initializing;
            foreach (var dependency in moduleInfo.DependsOn ?? new Collection<string>())
            {
                var dependencyInfo = _moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == dependency);
                if (dependencyInfo == null)
                {
                    throw new InvalidOperationException($"Module {moduleInfo.ModuleName} depends on module {dependency}, which is not in the catalog.");
                }
                Load(dependencyInfo);
            }
            try
            {
                var moduleType = Type.GetType(moduleInfo.ModuleType, true);
                var module = (IModule)_containerExtension.Resolve(moduleType);
                module.RegisterTypes(_containerExtension);
                module.OnInitialized(_containerExtension);
                moduleInfo.State = ModuleState.Initialized;
            }
            catch (Exception ex)
            {
                moduleInfo.State = ModuleState.NotStarted;
                throw new InvalidOperationException($"An exception occurred while initializing module '{moduleInfo.ModuleName}'.", ex);
            }
        }
    }
}
