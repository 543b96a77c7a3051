// Stand-in for MefBasic's MefBasicBootstrapper (namespace MefBasic): builds the MEF container of the application.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;

namespace MefBasic
{
    public class MefBasicBootstrapper
    {
        /// <summary>
        /// The bootstrapper that ran last; Resolve reaches the container through it.
        /// </summary>
        internal static MefBasicBootstrapper Current { get; private set; }

        public CompositionContainer Container { get; private set; }

        /// <summary>
        /// Catalogs the assembly of the derived bootstrapper (the program), this assembly, and the assemblies the
        /// program references that are themselves built on this framework (reference MefBasic), then adds the event
        /// aggregator and region manager.
        /// </summary>
        public void Run()
        {
            var programAssembly = GetType().Assembly;
            var ownAssembly = typeof (MefBasicBootstrapper).Assembly;
            var catalog = new AggregateCatalog(new AssemblyCatalog(ownAssembly));
            if (programAssembly != ownAssembly)
            {
                catalog.Catalogs.Add(new AssemblyCatalog(programAssembly));
            }
            foreach (var reference in programAssembly.GetReferencedAssemblies())
            {
                var assembly = Assembly.Load(reference);
                if (assembly.GetReferencedAssemblies().Any(r => r.Name == ownAssembly.GetName().Name))
                {
                    catalog.Catalogs.Add(new AssemblyCatalog(assembly));
                }
            }
            Container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IRegionManager>(new RegionManager());
            Container.Compose(batch);
            Current = this;
        }
    }
}
