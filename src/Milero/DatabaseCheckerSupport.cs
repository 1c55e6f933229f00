/*
 * Loads the database version rows and decides whether one newer than the running version exists.
 * Check runs the load query and turns each emitted version array into a
 * DatabaseVersionCheckResult. That constructor validates the array, finds the current version and
 * picks the latest.
 */
using System;
using UniRx;
using UniLinq;
using Obtanix.Milero.SQLs;
using Obtanix.Milero.Entities;

namespace Obtanix.Milero
{
	public class DatabaseVersionChecker
	{
		readonly string currentVersion;

		public DatabaseVersionChecker(string currentVersion)
		{
			this.currentVersion = currentVersion;
		}

		public IObservable<DatabaseVersionCheckResult> Check()
		{
			var sql = new DatabaseVersionEntitiesLoadSql();
			return
				sql.Execute()
                    .Select(versions => new DatabaseVersionCheckResult(currentVersion, versions))
				;
		}
	}

	public class DatabaseVersionCheckResult
	{

		public DatabaseVersionEntity CurrentVersion { get; private set; }
		public DatabaseVersionEntity[] Versions { get; private set; }
		public DatabaseVersionEntity LatestVersion { get; private set; }
		public bool ShouldUpdate { get; private set; }

		public DatabaseVersionCheckResult(string currentVersion, DatabaseVersionEntity[] versions)
		{
			if (versions == null) throw new ArgumentNullException("versions");
			if (versions.Length == 0) throw new ArgumentException("versions length must be more than zero");

			// The current version is matched by exact string equality, and the first match wins if
			// it appears twice. If no row matches, DatabaseVersionDoesNotExistsException is
			// thrown.
			var current =
				versions.Where(x => x.Version == currentVersion).FirstOrDefault();
			if (current == null) throw new DatabaseVersionDoesNotExistsException("current version does not exists");


			CurrentVersion = current;
			Versions = versions;
			// Versions are ordered as strings, not numbers. With 1.0 and 1.1 and current 1.0,
			// LatestVersion is 1.1 and ShouldUpdate is true. When the current version is the
			// latest, CompareTo returns 0 and ShouldUpdate is false.
			LatestVersion =
				versions
				.OrderByDescending(x => x.Version)
				.First();
			ShouldUpdate =
				LatestVersion.Version.CompareTo(CurrentVersion.Version) > 0;
		}

	}
	public class DatabaseVersionDoesNotExistsException : Exception
	{
		public DatabaseVersionDoesNotExistsException(string message) : base(message)
		{
		}
	}
}
