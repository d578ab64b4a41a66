/*
 * Opens ARinfo.db under the data path, creating both tables when absent, and reads or writes the
 * per-collection activation rows. Each method opens its own connection and disposes it before
 * returning; Open passes ownership to its caller, who must dispose it.
 */
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

//本地激活记录 ARinfo.db：每个图集一行，item_active 为已激活的卡号 "1,2,…"
public class SqlDataOpt
{
	//表结构随主程序发布，缺表时创建
	const string Schema = "create table if not exists AR_JSONAddHongKong (arID integer primary key, item_active text);"
		+ "create table if not exists ActiveInfo (id integer primary key, name text);";

	public static SqliteConnection Open()
	{
		SqliteConnectionStringBuilder sb = new SqliteConnectionStringBuilder();
		sb.DataSource = GlobalManager.datapath + "ARinfo.db";
		// With pooling off, disposing closes the file itself instead of parking the connection in
		// a pool.
		sb.Pooling = false;
		SqliteConnection conn = new SqliteConnection(sb.ToString());
		conn.Open();
		SqliteCommand cmd = conn.CreateCommand();
		cmd.CommandText = Schema;
		// The schema runs on every open and is idempotent, so a new or deleted file needs no
		// setup.
		cmd.ExecuteNonQuery();
		return conn;
	}

	public void InsertAR(string sql)
	{
		using (SqliteConnection conn = Open())
		{
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = sql;
			cmd.ExecuteNonQuery();
		}
	}

	public int[] GetArIDList()
	{
		List<int> list = new List<int>();
		using (SqliteConnection conn = Open())
		{
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = "select arID from AR_JSONAddHongKong";
			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
					list.Add(reader.GetInt32(0));
			}
		}
		// An empty table gives an empty array, not null.
		return list.ToArray();
	}

	public string Get_Item_Active(int arID)
	{
		using (SqliteConnection conn = Open())
		{
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = "select item_active from AR_JSONAddHongKong where arID = $arID";
			cmd.Parameters.AddWithValue("$arID", arID);
			// Null when no row matches or item_active is NULL, since DBNull fails the as cast.
			return cmd.ExecuteScalar() as string;
		}
	}
}
