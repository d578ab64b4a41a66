//图集分类（ImageType.xml）
public class TypeObj
{
		/// <summary>
		/// Fields keep their defaults, 0 or null, until assigned.
		/// </summary>
		public int id;
		public string logo;
		public string namelogo;
		public string name;
		public string enname;
}
