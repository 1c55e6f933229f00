using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Obtanix.Milero.Loaders
{
    /// <summary>
    /// Runs the load streams one after another, each with its own slice of the progress, and then
    /// emits the resource they filled.
    /// </summary>
    public abstract class ResourceLoaderBase<T>
    {
        public delegate IObservable<Unit> LoadStreamFactory(IProgress<ProgressContext<string>> progress);

        protected abstract T ResultResource { get; }

        protected abstract IEnumerable<LoadStreamFactory> PrepareLoadStreams();

        /// <summary>
        /// A factory is called only once the stream before it has completed, so it can read what
        /// the earlier steps stored.
        /// </summary>
        public IObservable<T> Load(IProgress<ProgressContext<string>> progress)
        {
            return Observable.Defer(() =>
            {
                var factories = PrepareLoadStreams().ToArray();
                var progresses = (progress ?? new Progress<ProgressContext<string>>(_ => { })).GetDividedProgress(factories.Length);
                return factories
                    .Select((factory, i) => Observable.Defer(() => factory(progresses[i])))
                    .Concat()
                    .LastOrDefault()
                    .Select(_ => ResultResource);
            });
        }
    }
}
