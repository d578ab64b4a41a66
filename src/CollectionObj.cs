//一个图集（Images.xml，描述来自 CsDesc.xml）
public class CollectionObj
{
	public int id;
	public string logo;
	public string name;
	public int imgtype;
	/// <summary>
	/// pnum and size are kept as text, not parsed as numbers.
	/// </summary>
	public string pnum;
	public string size;
	public string enname;
	public string keyword;
	public string csDesc;
}
