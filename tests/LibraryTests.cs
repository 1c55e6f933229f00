/*
 * Tests two library pieces: a fixed-size buffer that keeps only its newest values, and a
 * transition controller that runs an effect's begin, the transition itself and the effect's end in
 * order. The fakes write into one shared log, so the test checks both the reported states and the
 * real order of side effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Filled by both fakes; each new test instance starts it empty.
        /// </summary>
        readonly List<string> log = new List<string>();

        public LibraryTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void BufferKeepsTheLatestValuesUpToItsCapacity()
        {
            var buffer = new Buffer<int>(3);
            // Adding 1 to 5 into a capacity of 3 pushes out 1 and 2.
            for (var i = 1; i <= 5; i++) buffer.Add(i);
            Assert.Equal(new[] { 3, 4, 5 }, buffer);
        }

        class Transitter : ITransitter<string, GameObject>
        {
            public List<string> Log;

            public IObservable<Unit> Transition(string id, Dictionary<string, GameObject> dictionary, params object[] args)
            {
                // Defer logs when the controller subscribes, not when it calls Transition, so the
                // log shows when the transition really runs.
                return Observable.Defer(() =>
                {
                    Log.Add("transition to " + dictionary[id].name);
                    return Observable.ReturnUnit();
                });
            }
        }

        class Effector : ITransitEffector
        {
            public List<string> Log;

            // Each effect takes a few frames.
            public IObservable<Unit> Begin() { return Observable.TimerFrame(3).Do(_ => Log.Add("begin")).AsUnitObservable(); }
            public IObservable<Unit> End() { return Observable.TimerFrame(3).Do(_ => Log.Add("end")).AsUnitObservable(); }
        }

        [Fact]
        public void TransitionRunsBeginTransitionAndEndInOrder()
        {
            var controller = new TransitionController<string, GameObject>(new Transitter { Log = log });
            controller.Add("2D", new GameObject("Map"));
            controller.Add("3D", new GameObject("World"));

            var states = Frames.Collect(controller.Transition("2D", new Effector { Log = log }));

            Assert.Equal(new[] { TransitState.BeginEffect, TransitState.Transitting, TransitState.EndEffect }, states.Select(x => x.State));
            Assert.Equal(new[] { "begin", "transition to Map", "end" }, log);
            Assert.Equal("2D", controller.CurrentId);
        }
    }
}
