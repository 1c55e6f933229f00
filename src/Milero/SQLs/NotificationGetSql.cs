/*
 * Looks up one notification by its string id and returns its id and type.
 */
using System;
using UniLinq;
using Obtanix.Milero.DB;
using Obtanix.Web.Database;
using Obtanix.Web.Sql;
using Obtanix.Web.SqlClient;

namespace Obtanix.Milero.SQLs
{
	/// <summary>
	/// 通知情報を通知IDから取得するSQLです。
	/// </summary>
	public class NotificationGetSql : SqlBase<NotificationGetResult>
	{
		/// <param name="id">通知ID</param>
		public NotificationGetSql (string id)
			: base (new QueryExecuter ())
		{
			this.id = id;
		}

		static readonly MasterDb m = new MasterDb (false);

		readonly string id;

		protected override string Build ()
		{
			return SQL.Where (SQL.From (SQL.Select (m.tkd_notification.id, m.tkd_notification.type), m.tkd_notification),
				x => x.Equal (m.tkd_notification.id, id));
		}

		protected override NotificationGetResult Parse (DbCommand.Response response)
		{
			DbResponse res = response.ParseResult () [0];
			DbResponse.CheckError (res);

			var rows = res.Rows;
			// No match and duplicate ids both throw SqlException, so Single below always finds
			// exactly one row.
			if (rows.Count () != 1)
			{
				throw new SqlException ();
			}

			var row = rows.Single ();
			return ParseRow (row);
		}

		NotificationGetResult ParseRow (DataRow row)
		{
			// Any failure while reading the row, such as a NULL type, is rethrown as SqlException
			// with the original as its inner exception.
			try
			{
				return new NotificationGetResult ()
				{
					Id = row.GetString (m.tkd_notification.id.Name),
					Type = (NotificationType)row.GetInt (m.tkd_notification.type.Name).Value
				};
			} catch (Exception ex)
			{
				throw new SqlException ("結果のパースに失敗しました。", ex);
			}
		}
	}

	public class NotificationGetResult
	{
		public string Id;
		public NotificationType Type;
	}
}
