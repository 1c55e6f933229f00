/*
 * Supplies a do-nothing transition effect whose Begin and End each emit one Unit and then
 * complete.
 */
using System;
using UniRx;

namespace Obtanix
{
	public class EmptyTransitEffector : ITransitEffector
	{
		public IObservable<Unit> Begin()
		{
			// A replay subject buffers the value, so subscribing after return still receives it.
			var subject = new UniRx.ReplaySubject<Unit>();
			subject.OnNext(Unit.Default);
			subject.OnCompleted();
			return subject;
		}

		public IObservable<Unit> End()
		{
			var subject = new UniRx.ReplaySubject<Unit>();
			subject.OnNext(Unit.Default);
			subject.OnCompleted();
			return subject;
		}
	}
}
