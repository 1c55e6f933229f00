/*
 * Registers targets by id and runs each transition as one sequential stream: the effector's begin,
 * then the transitter's switch, then the effector's end. Each value is wrapped in a context tagged
 * with its phase.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Obtanix
{
	public class TransitionContext
	{
		public TransitState State { get; private set; }

		public TransitionContext(TransitState state)
		{
			State = state;
		}
	}

	public class TransitionController<TId, TTarget>
	{
		readonly ITransitter<TId, TTarget> transitter;

		readonly Dictionary<TId, TTarget> dictionary = new Dictionary<TId, TTarget>();

		ITransitEffector defaultTransitEffector = null;

		TId currentId = default(TId);

		public ITransitEffector DefaultTransitEffector
		{
			get
			{
				// Without a set default, every read returns a fresh empty effector, so transitions
				// still complete.
				if(defaultTransitEffector == null)
				{
					return new EmptyTransitEffector();
				}

				return defaultTransitEffector;
			}

			set
			{
				defaultTransitEffector = value;
			}
		}

		public IEnumerable<TTarget> Targets
		{
			get
			{
				return dictionary.Values;
			}
		}

		public TId CurrentId
		{
			get
			{
				return currentId;
			}
		}

		public TransitionController(ITransitter<TId, TTarget> transitter)
		{
			this.transitter = transitter;
		}

		public void Add(TId id, TTarget target)
		{
			// Dictionary.Add throws on a duplicate id.
			dictionary.Add(id, target);
		}

		public IObservable<TransitionContext> Transition(TId id, ITransitEffector effector, params object[] args)
		{
			// This is updated when the call is made, before the returned stream is subscribed or
			// has finished.
			currentId = id;

			var activeEffector = effector != null ? effector : DefaultTransitEffector;
			var begin = activeEffector.Begin().Select(_ => new TransitionContext(TransitState.BeginEffect));
			var transition = transitter.Transition(id, dictionary, args).Select(_ => new TransitionContext(TransitState.Transitting));
			var end = activeEffector.End().Select(_ => new TransitionContext(TransitState.EndEffect));
			// Concat subscribes to each part only after the previous one completes, so an effector
			// stream that never completes blocks the rest.
			return Observable.Concat(begin, transition, end);
		}
	}
}
