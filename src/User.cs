//激活得到的角色
public class User
{
	/// <summary>
	/// Filled from one ActiveInfo row by ConnectSqlite.ShowActiveInfo.
	/// </summary>
	public int id;
	public string name;
}
