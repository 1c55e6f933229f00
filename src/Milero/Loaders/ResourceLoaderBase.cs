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
                    .Select((factory, i) => Observable.Defer(() => LoadSlice(factory, progresses[i])))
                    .Concat()
                    .LastOrDefault()
                    .Select(_ => ResultResource);
            });
        }

        /// <summary>
        /// A slice ends at 1, with its last caption, once its stream has completed.
        /// </summary>
        static IObservable<Unit> LoadSlice(LoadStreamFactory factory, IProgress<ProgressContext<string>> progress)
        {
            var caption = string.Empty;
            var notifier = new ScheduledNotifier<ProgressContext<string>>();
            notifier.Subscribe(x =>
            {
                caption = x.Description;
                progress.Report(x);
            });
            return factory(notifier).DoOnCompleted(() => progress.Report(new ProgressContext<string>(1f, caption)));
        }
    }
}
