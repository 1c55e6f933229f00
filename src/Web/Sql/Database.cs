/*
 * Fills typed schema objects by reflection. Each public Table-typed property declared on a
 * Database subclass gets an instance built through that table's (string, bool) constructor,
 * passing the database name. Each public property declared on a Table subclass gets a Column named
 * after the property.
 */
using System.Reflection;
using UnityEngine;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// SQLデータベースにアクセスしやすいように作ったクラス
	/// </summary>
	public abstract class Database {
		public abstract string Name { get; }

		protected Database(bool writeDbName) {
			// さっさとプロパティを呼び出して初期化してしまう
			var props = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

			foreach (var info in props) {
				// テーブルでないのでなにもしない
				if (!info.PropertyType.IsSubclassOf(typeof(Table))) continue;

				// テーブルのコンストラクタ
				var constructor = info.PropertyType.GetConstructor(new[] { typeof(string), typeof(bool) });
				// コンストラクタを起動
				var instance = constructor.Invoke(new object[] { Name, writeDbName });
				// プロパティにコンストラクタで作った物を代入
				info.SetValue(this, instance, null);
			}
		}
	}

	/// <summary>
	/// SQLデータベースにアクセスしやすいように作ったクラス
	/// </summary>
	public abstract class Table {
		private string dbName;
		private bool writeDbName;

		protected Table(string dbName, bool writeDbName) {
			this.dbName = dbName;
			this.writeDbName = writeDbName;

			// さっさとプロパティを呼び出して初期化してしまう
			var props = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

			// Every public property declared on the subclass must accept a Column, whatever else
			// it is meant to hold.
			foreach (var info in props) {
				// カラムのオブジェクトを作る
				var column = new Column(this, info.Name);
				// カラムのオブジェクトをプロパティに代入
				info.SetValue(this, column, null);
				// リストに保存
				allColumns.Add(column);
			}
		}

		protected abstract string __tableName { get; }

		public override string ToString() { return writeDbName ? string.Format("{0}.{1}", dbName, __tableName) : __tableName; }

		private System.Collections.Generic.List<Column> allColumns = new System.Collections.Generic.List<Column>();
		public System.Collections.Generic.IEnumerable<Column> AllColumns { get { return allColumns; } }

		protected Column CreateColumn(string name) {
			return new Column(this, name);
		}

		public static implicit operator string(Table obj) { return obj.ToString(); }
	}
}
