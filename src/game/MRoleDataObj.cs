/*
 * Protobuf-net contract for the role data nested in 10_1 and 10_2 replies; recomUid is field 1,
 * and with default 0 an absent field and no recommender read the same.
 */
using ProtoBuf;
using System;


namespace game
{
	/// <summary>
	/// 角色数据--10_1、10_2返回
	/// </summary>
	[ProtoContract(Name = "MRoleDataObj")]
	[Serializable]
	public partial class MRoleDataObj : IExtensible
	{
		/// <summary>
		/// 推荐人id，0为没有
		/// </summary>
		private int _recomUid;
		[ProtoMember(1, IsRequired = false, Name = "recomUid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int recomUid
		{
			get { return _recomUid; }
			set { _recomUid = value; }
		}

		private IExtension extensionObject;
		/// <summary>
		/// Unknown fields read from the wire are kept here and written back on serialization.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
