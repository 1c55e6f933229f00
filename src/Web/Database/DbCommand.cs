/*
 * Sends a batch of SQL strings to a database endpoint and exposes the reply. Callers fill SqlList;
 * Execute then serialises it as a JSON array into the form field jsonSql and posts it to the
 * connection's URL. The request's result is mapped to a Response, whose ParseResult turns the
 * reply's JSON array into one DbResponse per element, in array order.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UniLinq;
using UniRx;

namespace Obtanix.Web.Database {
	/// <summary>
	/// DBコマンドをまとめて実行するためのコマンド
	/// </summary>
	public class DbCommand {
		private readonly IDbConnection connection;

		private readonly WebRequest request = new WebRequest();

		public DbCommand(IDbConnection connection) {
			// The connection is required up front because Execute reads its Url.
			if (connection == null) throw new ArgumentNullException("connection");
			this.connection = connection;
		}

		private readonly List<string> _sqlList = new List<string>();
		public List<string> SqlList {
			get { return _sqlList; }
		}

		/// <summary>
		/// タイムアウト時間
		/// </summary>
		public float TimeOutTime {
			get { return request.TimeOutTime; }
			set { request.TimeOutTime = value; }
		}

		/// <summary>
		/// コマンドを実行
		/// </summary>
		public IObservable<Response> Execute() {
			// リクエスト作成
			var form = new WWWForm();
			// リクエストにSQLを入れる
			var json = JsonMapper.ToJson(SqlList);
			form.AddField("jsonSql", json);

			var www = new WWW(connection.Url, form);

			return request.Request(www).Select(x => new Response(x));
		}


		/// <summary>
		/// サーバからのレスポンスがOKだった時に使われるレスポンスクラス
		/// </summary>
		public class Response {
			private readonly WWW www;

			public Response(WWW www) {
				this.www = www;
			}

			/// <summary>
			/// WWWのリンク
			/// </summary>
			public WWW WWW {
				get { return www; }
			}

			/// <summary>
			/// www.textを解析する
			/// </summary>
			/// <exception cref="InvalidOperationException">wwwがまだ未完了</exception>
			public DbResponse[] ParseResult() {
				// The reply text is only complete once the download is done, so parsing earlier is
				// refused.
				if (!www.isDone) throw new InvalidOperationException();
				var json = JsonMapper.ToObject(www.text.Trim());
				return Enumerable.Range(0, json.Count)
					.Select(i => new DbResponse(json[i]))
					.ToArray();
			}
		}
	}
}
