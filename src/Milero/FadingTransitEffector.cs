/*
 * A screen transition that fades a shared fader in on Begin and out on End, each over 0.5 seconds.
 * The fader is created lazily on first use and kept between the two calls. End destroys it when
 * its fade terminates and clears the field, so the next Begin builds a fresh one. Both methods use
 * Observable.Create, so nothing happens until the returned stream is subscribed.
 */
using System;
using UniRx;
using Obtanix.Milero.UI;

namespace Obtanix.Milero
{
    public class FadingTransitEffector : ITransitEffector
    {
        Fader _fader;

        Fader Fader
        {
            get { return _fader ?? (_fader = Fade.Instance.Create()); }
        }

        public IObservable<Unit> Begin()
        {
            return Observable.Create<Unit>(observer =>
            {
                // The fade-in starts clear and covers the screen over its duration.
                return
                   Fader.SetAlpha(0.0f)
                            .StartFade(isEnter: true, duration: 0.5f)
                            .AsUnitObservable()
                            .Subscribe(observer);
            });
        }

        public IObservable<Unit> End()
        {
            return Observable.Create<Unit>(observer =>
            {
                // Starting at alpha 1 makes the fade-out begin fully covered, even if End runs
                // without a prior Begin.
                return
                  Fader.SetAlpha(1.0f)
                           .StartFade(isEnter: false, duration: 0.5f)
                           .DestroyOnTerminate()
                           .DoOnTerminate(() =>
                           {
                               _fader = null;
                           })
                           .AsUnitObservable()
                           .Subscribe(observer);
            });
        }
    }
}
