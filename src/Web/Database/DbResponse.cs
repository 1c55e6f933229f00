/*
 * Turns one element of the database reply into an error string and a list of rows, each row
 * copying every key of that row's JSON object. Any failure while reading the JSON is rethrown as
 * JsonParseException. IsSucceed and CheckError treat an empty error as success.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UniLinq;
using UnityEngine;

namespace Obtanix.Web.Database {
	/// <summary>
	/// データベースからの返答を格納したもの
	/// </summary>
	public class DbResponse {
		private List<DataRow> rowList = new List<DataRow>();
		private string error = string.Empty;

		public DbResponse(JsonData json) {
			// The element must have both "error" and "rows" keys; a missing one lands in the
			// catch, which replaces the original exception.
			try {
				error = json["error"].ToString();
				var rowsJson = json["rows"];
				//データベースから返ってきた行のぶん繰り返す
				foreach (int i in Enumerable.Range(0, rowsJson.Count)) {
					var rowJson = rowsJson[i];
					var row = new DataRow();
					//キーの数だけ繰り返す
					foreach (string rowKey in rowJson.Keys) {
						row.Add(rowKey, rowJson[rowKey]);
					}
					rowList.Add(row);
				}
			}
				//値が取得できなかったら
			catch {
				throw new JsonParseException(typeof (DataRow));
			}
		}

		/// <summary>
		/// クエリが成功したか
		/// </summary>
		public bool IsSucceed {
			get { return string.IsNullOrEmpty(error); }
		}

		/// <summary>
		/// エラーメッセージ
		/// </summary>
		public string Error {
			get { return error; }
		}

		/// <summary>
		/// 行
		/// </summary>
		public IEnumerable<DataRow> Rows {
			get { return rowList; }
		}

		/// <summary>
		/// 文字列化する
		/// デバッグ用
		/// </summary>
		public override string ToString() {
			// Each row is framed by a separator line above and below, after a first line with the
			// error text.
			const string seperator = "-----------------------";
			var builder = new StringBuilder();
			builder.AppendLine(string.Format("error : {0}", Error));
			foreach (var row in rowList) {
				builder.AppendLine(seperator);
				builder.AppendLine(row.ToString());
				builder.AppendLine(seperator);
			}
			return builder.ToString();
		}

		/// <summary>
		/// DBResponceにエラーがあった場合、DBResponceErrorExceptionをなげる
		/// </summary>
		public static void CheckError(DbResponse response) {
			// A null response passes without throwing.
			if (response == null) return;
			if (response.IsSucceed == false) {
				throw new DbResponseErrorException(response.error);
			}
		}
	}

	/// <summary>
	/// DBResponseにエラーがあった時の例外
	/// </summary>
	public class DbResponseErrorException : Exception {
		public DbResponseErrorException(string message)
			: base(message) { }
	}

	/// <summary>
	/// Jsonの解析に失敗したときの例外
	/// </summary>
	public class JsonParseException : UnityException {
		/// <summary>
		/// The message placeholders are filled with JsonData as the source type and the type that
		/// was being built.
		/// </summary>
		private const string format = "{0}からの{1}の作成に失敗しました。";

		public JsonParseException(Type type)
			: base(string.Format(format, typeof (JsonData), type)) { }
	}
}
