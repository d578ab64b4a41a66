//网络状态
public class NetworkStatus
{
	//连接成功后为 true；被挤下线时关掉，不再弹断网提示
	public static bool _showDialog = false;
}
