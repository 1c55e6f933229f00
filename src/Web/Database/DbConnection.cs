/*
 * Builds database endpoint URLs: each concrete connection supplies a script path, and the base
 * class appends it to the domain given at construction. For example, domain "a/" gives
 * "a/executeQuery.php".
 */
using System;
using UnityEngine;

namespace Obtanix.Web.Database {
	/// <summary>
	/// DBに接続するときに使われるインターフェイス
	/// </summary>
	public interface IDbConnection {
		/// <summary>
		/// DBにアクセスするためのUrl
		/// </summary>
		string Url { get; }
	}

	// ReSharper disable once ClassNeverInstantiated.Global
	public abstract class AbstractDbConnection : IDbConnection {
		private readonly string domain;

		protected abstract string PhpFilePath { get; }

		protected AbstractDbConnection(string domain) {
			// ドメインが無効
			if (string.IsNullOrEmpty(domain)) throw new ArgumentException("domain");
			this.domain = domain;
		}

		/// <summary>
		/// DBにアクセスするためのUrl
		/// </summary>
		public string Url {
			// This is plain concatenation, so the domain must carry its own trailing separator.
			// The abstract path is read on each access, not in the constructor.
			get { return domain + PhpFilePath; }
		}
	}

	/// <summary>
	/// 検索系のコネクション
	/// </summary>
	public class QueryDbConnection : AbstractDbConnection {
		public QueryDbConnection(string domain)
			: base(domain) { }

		protected override string PhpFilePath {
			get { return "executeQuery.php"; }
		}
	}

	/// <summary>
	/// データの変更に使われるコネクション
	/// </summary>
	public class NonQueryDbConnection : AbstractDbConnection {
		public NonQueryDbConnection(string domain)
			: base(domain) { }

		protected override string PhpFilePath {
			get { return "executeNonquery.php"; }
		}
	}
}
