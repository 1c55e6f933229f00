using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obtanix.Tests
{
    // Runs the engine stand-in's frames until a stream ends, as the app's frame loop would.
    public static class Frames
    {
        /// <summary>
        /// Subscribes, steps the loop until the stream completes or fails, and fails the test after
        /// timeoutSeconds. The subscription is disposed before a stream error is rethrown on the
        /// test thread.
        /// </summary>
        public static List<T> Collect<T>(IObservable<T> source, float timeoutSeconds = 30f)
        {
            var values = new List<T>();
            Exception error = null;
            var done = false;
            // An error also sets done, so a failing stream ends the wait instead of running into
            // the timeout.
            using (source.Subscribe(values.Add, ex => { error = ex; done = true; }, () => done = true))
            {
                Assert.True(EngineLoop.RunUntil(() => done, timeoutSeconds), "the stream did not end in time");
            }
            if (error != null) throw error;
            return values;
        }

        public static T Single<T>(IObservable<T> source)
        {
            // Also asserts that the stream emitted exactly one value.
            return Assert.Single(Collect(source));
        }
    }
}
