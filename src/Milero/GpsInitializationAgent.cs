/*
 * Chains a notice dialog, GPS initialization and error handling into one observable. Any
 * GpsException becomes a GpsInitializationException, after a dialog when a matching message
 * exists.
 */
using System;
using Obtanix.Milero.UI;
using UniRx;

namespace Obtanix.Milero
{
	/// <summary>
	/// GPSを使うことを知らせてから初期化する
	/// 失敗したら理由に合ったメッセージを出し、閉じられたらGpsInitializationExceptionで終わる
	/// </summary>
	public class GpsInitializationAgent
	{
		public IObservable<Unit> StartInitialize()
		{
			return Confirm(Messages.GpsConfirm)
				.SelectMany(_ => GPS.Initialize())
				.Catch((GpsException ex) =>
				{
					// 位置情報サービスがOFFならONに、使用が許可されていなければ許可するように頼む
					var message = ex is GpsDisableException ? Messages.GpsEnableConfirm
						: ex is GpsFailedException ? Messages.GpsPermitUseConfirm
						: null;
					// Other GpsException kinds skip the dialog and fail at once.
					var confirmed = message == null ? Observable.ReturnUnit() : Confirm(message);
					return confirmed.SelectMany(_ => Observable.Throw<Unit>(new GpsInitializationException(ex.Message, ex)));
				});
		}

		IObservable<Unit> Confirm(string message)
		{
			// Opens the dialog only at subscription, and discards whatever value it emits.
			return RxUtility.Create(() => MessageBoxLauncher.Instance
				.Open(MessageBoxType.Ok, message, MessageBoxSize.Large, 24)
				.AsUnitObservable());
		}
	}
}
