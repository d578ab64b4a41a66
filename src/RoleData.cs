//服务器返回的角色数据（10_1、10_2）
public class RoleData
{
	/// <summary>
	/// Null until assigned; the wrapped object carries the recommender id.
	/// </summary>
	public game.MRoleDataObj mRoleData;
}
