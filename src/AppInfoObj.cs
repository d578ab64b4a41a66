//应用信息（AppInfo.xml）
public class AppInfoObj
{
		/// <summary>
		/// Fields keep their defaults, 0 or null, until assigned.
		/// </summary>
		public int id;
		public string logo;
		public string title;
		public string content;
		public string updatetime;
		public string url;
}
