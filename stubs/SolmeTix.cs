// Stand-in for the maker's app framework: a batch hands its registrations on to System.Composition.
using System;
using System.Collections.Generic;
using System.Composition.Hosting.Core;
using SolmeTix.SystemExtensions;

namespace SolmeTix.iOS
{
	public abstract class Module
	{
		public abstract void RegisterServices (ICompositionBatch batch);
	}
}

namespace SolmeTix.SystemExtensions
{
	public interface ICompositionBatch
	{
		void Register<T> (Func<T> factory);
	}

	public class CompositionBatch : ExportDescriptorProvider, ICompositionBatch
	{
		readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>> ();

		public void Register<T> (Func<T> factory) => _factories [typeof (T)] = () => factory ();

		public override IEnumerable<ExportDescriptorPromise> GetExportDescriptors (CompositionContract contract, DependencyAccessor descriptorAccessor)
		{
			if (_factories.TryGetValue (contract.ContractType, out Func<object> factory))
				yield return new ExportDescriptorPromise (contract, nameof (CompositionBatch), false, NoDependencies, _ => ExportDescriptor.Create ((context, operation) => factory (), NoMetadata));
		}
	}
}
