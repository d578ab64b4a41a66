//当前玩家的登录信息
public class Role
{
	/// <summary>
	/// Both flags start false for each new Role.
	/// </summary>
	public bool isLogin = false;
	//主动登出或被挤下线后为 true，不再自动重连登录
	public bool isLogout = false;
	public int userId;
	public string randFlag;
	public string userName;
	public string passWord;
}
