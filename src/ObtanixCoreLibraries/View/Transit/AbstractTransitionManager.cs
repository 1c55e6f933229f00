/*
 * Base singleton for managers that register targets by ID and carry out transitions themselves.
 * The controller is created lazily with this manager as its ITransitter, so the controller calls
 * back into OnTransition, which each subclass implements.
 */
using System;
using System.Collections.Generic;
using Obtanix;
using UniRx;

namespace ObtanixCoreLibraries.View.Transit
{
	/// <summary>
	/// 対象をidで登録し、自身を遷移の実行役にしたTransitionControllerで切り替える
	/// </summary>
	public abstract class AbstractTransitionManager<TSelf, TId, TTarget> : InternalSingletonBehaviour<TSelf>, ITransitter<TId, TTarget>
		where TSelf : AbstractTransitionManager<TSelf, TId, TTarget>
	{
		TransitionController<TId, TTarget> controller;

		protected TransitionController<TId, TTarget> Controller
		{
			get { return controller ?? (controller = new TransitionController<TId, TTarget>(this)); }
		}

		protected ITransitEffector DefaultTransitEffector
		{
			get { return Controller.DefaultTransitEffector; }
			set { Controller.DefaultTransitEffector = value; }
		}

		protected IEnumerable<TTarget> Targets
		{
			get { return Controller.Targets; }
		}

		protected void Add(TId id, TTarget target)
		{
			Controller.Add(id, target);
		}

		/// <summary>
		/// The explicit implementation keeps Transition off the public surface, so subclasses only
		/// override OnTransition.
		/// </summary>
		IObservable<Unit> ITransitter<TId, TTarget>.Transition(TId id, Dictionary<TId, TTarget> dictionary, params object[] args)
		{
			return OnTransition(id, dictionary, args);
		}

		protected abstract IObservable<Unit> OnTransition(TId id, Dictionary<TId, TTarget> dictionary, params object[] args);
	}
}
