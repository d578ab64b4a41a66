/*
 * Reads one ActiveInfo row by id through a connection from SqlDataOpt.Open, which is disposed on
 * return, and gives it as a User, or null when no row has that id.
 */
using UnityEngine;
using Microsoft.Data.Sqlite;

//读取 ARinfo.db 中的角色信息
public class ConnectSqlite : MonoBehaviour
{
	public User ShowActiveInfo(int id)
	{
		using (SqliteConnection conn = SqlDataOpt.Open())
		{
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = "select id, name from ActiveInfo where id = $id";
			cmd.Parameters.AddWithValue("$id", id);
			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				if (!reader.Read())
					return null;
				User user = new User();
				user.id = reader.GetInt32(0);
				user.name = reader.GetString(1);
				return user;
			}
		}
	}
}
