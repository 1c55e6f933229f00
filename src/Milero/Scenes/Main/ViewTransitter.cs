/*
 * Singleton that switches between the 2D map view and the 3D world view through the base
 * transition manager. Awake registers both views, sets a fading default effector and starts a GPS
 * location-type observer. Each location type is turned into a required view id and published on
 * RequiredViewId; this never switches views by itself. A switch happens only through Transition,
 * whose OnTransition hides every view and then shows the target. UpdateLocationType asks the
 * observer to evaluate the location again.
 */
using ObtanixCoreLibraries.View.Transit;
using System;
using UniRx;
using System.Collections.Generic;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class ViewTransitter : AbstractTransitionManager<ViewTransitter, ViewId, IViewController>
    {
        private GpsLocationTypeObserver locationTypeObserver;

        private readonly ReactiveProperty<ViewId> requiredViewId = new ReactiveProperty<ViewId>();

        public static ViewId CurrentId
        {
            get
            {
                return InternalInstance.Controller.CurrentId;
            }
        }

        public static ReadOnlyReactiveProperty<ViewId> RequiredViewId
        {
            get
            {
                // Every read makes a new read-only wrapper; callers should dispose it when done.
                return InternalInstance.requiredViewId.ToReadOnlyReactiveProperty();
            }
        }

        public static ReadOnlyReactiveProperty<GpsLocationType> CurrentGpsLocationType
        {
            get { return InternalInstance.locationTypeObserver.Current; }
        }

        public static IEnumerable<IViewController> Views
        {
            get
            {
                return InternalInstance.Targets;
            }
        }

        public static IObservable<TransitionContext> Transition(ViewId id, params object[] args)
        {
            // Forwards with a null effector.
            return Transition(id, null, args);
        }

        public static IObservable<TransitionContext> Transition(ViewId id, ITransitEffector effector, params object[] args)
        {
            return InternalInstance.Controller.Transition(id, effector, args);
        }

        public static void UpdateLocationType()
        {
            InternalInstance.locationTypeObserver.Update();
        }

        protected override void Awake()
        {
            base.Awake();

            // The views are taken from their singleton instances, so those must be set when this
            // Awake runs.
            Add(ViewId.View2D, MapView.Instance);
            Add(ViewId.View3D, WorldView.Instance);

            DefaultTransitEffector = new FadingTransitEffector();

            locationTypeObserver = new GpsLocationTypeObserver(this, new DefaultGpsLocationDistanceSelector());

            locationTypeObserver.Current.Subscribe(OnLocationTypeChanged);
        }

        private void OnLocationTypeChanged(GpsLocationType type)
        {
            var id = CurrentId;

            // In3DArea maps to View3D, and In2DArea or OutOfArea map to View2D; any other type
            // keeps the current view id.
            if (type == GpsLocationType.In3DArea)
            {
                id = ViewId.View3D;
            }
            else if (type == GpsLocationType.In2DArea || type == GpsLocationType.OutOfArea)
            {
                id = ViewId.View2D;
            }

            // Subscribers to RequiredViewId see this value; nothing switches views here.
            requiredViewId.Value = id;
        }

        protected override IObservable<Unit> OnTransition(ViewId id, Dictionary<ViewId, IViewController> dictionary, params object[] args)
        {
            // Wraps the coroutine so the base manager receives the transition as an observable.
            return Observable.FromCoroutine<Unit>(o => OnTransitionCore(o, id, dictionary, args));
        }
        
        private System.Collections.IEnumerator OnTransitionCore(IObserver<Unit> observer, ViewId id, Dictionary<ViewId, IViewController> dictionary, params object[] args)
        {
            // Every view is hidden first so that only the target ends up visible; the indexer
            // throws for an id that was never added.
            foreach (var view in dictionary.Values)
            {
                view.Visible = false;
            }

            dictionary[id].Visible = true;

            // With no yield before the yield break, one Unit is emitted and the observable
            // completes at once.
            observer.OnNext(Unit.Default);
            observer.OnCompleted();

            yield break;
        }
    }
}
