/*
 * Decides whether to warn that the app version is outdated, and maps the user's answer to
 * continue, update or quit. The current version's end-of-support date is compared with the
 * supplied time. With a year or more left, no dialog is shown. Otherwise a large OK/Cancel message
 * box opens, and its text depends on whether support has already ended.
 */
using System;
using System.Text;
using UniRx;

namespace Obtanix.Milero.UI
{
	public class VersionUpdateConfirmer
	{
		readonly bool isUpdateRequired;

		readonly System.DateTime now;

		readonly DatabaseVersionCheckResult databaseVersionCheckResult;

		public VersionUpdateConfirmer(System.DateTime now, DatabaseVersionCheckResult databaseVersionCheckResult)
		{
			this.now = now;
			this.databaseVersionCheckResult = databaseVersionCheckResult;
			// A negative value means the date has passed; e.g. 0.5 days past gives -0.5, so an
			// update is required.
			var remining = databaseVersionCheckResult.CurrentVersion.EndOfSupportDate - now;
			isUpdateRequired = remining.TotalDays < 0;
		}

		// 警告文を表示が要るか判定して警告します
		public IObservable<VersionUpdateConfirmResult> Confirm()
		{
			var remaining = databaseVersionCheckResult.CurrentVersion.EndOfSupportDate - now;
			// E.g. 400 days left returns Continue at once; 100 days left shows the dialog.
			if(remaining.TotalDays >= 1 * 365)
			{
				return Observable.Return(VersionUpdateConfirmResult.Continue);
			}

			// Yes always means UpdateNow; any other answer quits once support has ended and
			// otherwise continues.
			return
				SingletonBehaviour<MessageBoxLauncher>.Instance.Open(
					MessageBoxType.OkCancel,
					BuildMessage(databaseVersionCheckResult),
					MessageBoxSize.Large,
					22)
				.Select(x => x == MessageBoxResult.Yes
					? VersionUpdateConfirmResult.UpdateNow
					: (isUpdateRequired ? VersionUpdateConfirmResult.Quit : VersionUpdateConfirmResult.Continue));
		}

		string BuildMessage(DatabaseVersionCheckResult checkResult)
		{
			// Both variants share the version header and differ only in the closing support note.
			if(isUpdateRequired)
			{
				return BuildRequiredMessage(checkResult);
			}
			else
			{
				return BuildRecommendationMessage(checkResult);
			}
		}

		string BuildRecommendationMessage(DatabaseVersionCheckResult checkResult)
		{
			var builder = new StringBuilder();
			builder.AppendLine($"新しいバージョンのアプリが必要です。");
			builder.AppendLine();
			// The rich-text size tag shrinks the version block and is closed after the latest
			// version.
			builder.Append("<size=20>");
			builder.AppendLine($"*** 現在のバージョン ***");
			builder.AppendLine($"<i><b>{checkResult.CurrentVersion.Version}</b></i>");
			builder.AppendLine($"*** 最新のバージョン ***");
			builder.AppendLine($"<i><b>{checkResult.LatestVersion.Version}</b></i>");
			builder.Append("</size>");
			builder.AppendLine();
			builder.AppendLine("すぐにアップデートしますか？");
			builder.AppendLine();
			builder.Append("<color=#800000ff>");
			builder.Append("<size=20>");
			builder.AppendLine("※現在のバージョンのサポートは");
			builder.AppendLine($"<i><b>{checkResult.CurrentVersion.EndOfSupportDate.ToString("yyyy年MM月dd日")}</b></i>");
			builder.AppendLine("までです。");
			builder.Append("</size>");
			builder.Append("</color>");
			return builder.ToString();
		}

		string BuildRequiredMessage(DatabaseVersionCheckResult checkResult)
		{
			var builder = new StringBuilder();
			builder.AppendLine($"新しいバージョンのアプリが必要です。");
			builder.AppendLine();
			builder.Append("<size=20>");
			builder.AppendLine($"*** 現在のバージョン ***");
			builder.AppendLine($"<i><b>{checkResult.CurrentVersion.Version}</b></i>");
			builder.AppendLine($"*** 最新のバージョン ***");
			builder.AppendLine($"<i><b>{checkResult.LatestVersion.Version}</b></i>");
			builder.Append("</size>");
			builder.AppendLine();
			builder.AppendLine("すぐにアップデートしますか？");
			builder.AppendLine();
			builder.Append("<color=#800000ff>");
			builder.Append("<size=20>");
			// The embedded newline splits the notice over two lines inside the same size and
			// colour tags.
			builder.AppendLine("※現在のバージョンのサポートは\n終了しました。");
			builder.Append("</size>");
			builder.Append("</color>");
			return builder.ToString();
		}
	}
}
