/*
 * Protobuf-net contracts for the user messages: the 10_0 version check and reply, the 10_1
 * recommender request and reply, the 10_2 login and reply, and the server's 10_4 logout notice.
 * Each property maps to a fixed field number; for scalar fields, IsRequired false with a
 * DefaultValue equal to the field's starting value lets a field holding that default be left off
 * the wire and read back as it when absent. Every class keeps an IExtension store, so fields this
 * contract does not know survive a read and write.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;


namespace game.GUser
{
	/// <summary>
	/// 版本号--10_0
	/// </summary>
	[ProtoContract(Name = "Msg_10_0")]
	[Serializable]
	public partial class Msg_10_0 : IExtensible
	{
		private int _plam;
		/// <summary>
		/// Field 1; TwosComplement writes ints as plain varints, so a negative value takes ten
		/// bytes.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name = "plam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int plam
		{
			get { return _plam; }
			set { _plam = value; }
		}

		/// <summary>
		/// 客户端版本号 Game.version
		/// </summary>
		private int _verstion;
		/// <summary>
		/// Field numbers, not property names, identify values on the wire, so changing 2 breaks
		/// decoding by the other side.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name = "verstion", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int verstion
		{
			get { return _verstion; }
			set { _verstion = value; }
		}

		private IExtension extensionObject;
		/// <summary>
		/// Explicit interface member; the store is created only when createIfMissing is true,
		/// otherwise it may come back null.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// 版本号--10_0返回
	/// </summary>
	[ProtoContract(Name = "Msg_10_0_")]
	[Serializable]
	public partial class Msg_10_0_ : IExtensible
	{
		/// <summary>
		/// 1为当前版本，其他为需要更新
		/// </summary>
		private int _state;
		[ProtoMember(1, IsRequired = false, Name = "state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int state
		{
			get { return _state; }
			set { _state = value; }
		}

		/// <summary>
		/// 2为必须更新
		/// </summary>
		private int _bMust;
		[ProtoMember(2, IsRequired = false, Name = "bMust", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int bMust
		{
			get { return _bMust; }
			set { _bMust = value; }
		}

		/// <summary>
		/// Starts as empty, matching DefaultValue "", so an unsent url reads as empty rather than
		/// null.
		/// </summary>
		private string _url = string.Empty;
		[ProtoMember(3, IsRequired = false, Name = "url", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string url
		{
			get { return _url; }
			set { _url = value; }
		}

		private string _tis = string.Empty;
		[ProtoMember(4, IsRequired = false, Name = "tis", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string tis
		{
			get { return _tis; }
			set { _tis = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// 推荐人--10_1
	/// </summary>
	[ProtoContract(Name = "Msg_10_1")]
	[Serializable]
	public partial class Msg_10_1 : IExtensible
	{
		private int _recomuid;
		/// <summary>
		/// A zero recomuid equals the default and is left off the wire.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name = "recomuid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int recomuid
		{
			get { return _recomuid; }
			set { _recomuid = value; }
		}

		/// <summary>
		/// 0为注册页，1为用户信息页
		/// </summary>
		private int _flag;
		/// <summary>
		/// flag 0, the register page, is also the default, so it is never written.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name = "flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int flag
		{
			get { return _flag; }
			set { _flag = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// 推荐人--10_1返回
	/// </summary>
	[ProtoContract(Name = "Msg_10_1_")]
	[Serializable]
	public partial class Msg_10_1_ : IExtensible
	{
		private MRoleDataObj _data;
		/// <summary>
		/// Nested message, written length-delimited; null when the reply carries none.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name = "data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public MRoleDataObj data
		{
			get { return _data; }
			set { _data = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// 登录--10_2
	/// </summary>
	[ProtoContract(Name = "Msg_10_2")]
	[Serializable]
	public partial class Msg_10_2 : IExtensible
	{
		private int _uid;
		[ProtoMember(1, IsRequired = false, Name = "uid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

		/// <summary>
		/// 用户系统登录时发放的标记
		/// </summary>
		private string _randFlag = string.Empty;
		/// <summary>
		/// Like the other strings here, empty by default and then omitted on write.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name = "randFlag", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string randFlag
		{
			get { return _randFlag; }
			set { _randFlag = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// 登录--10_2返回
	/// </summary>
	[ProtoContract(Name = "Msg_10_2_")]
	[Serializable]
	public partial class Msg_10_2_ : IExtensible
	{
		/// <summary>
		/// 1为断线重连
		/// </summary>
		private int _isReconn;
		/// <summary>
		/// isReconn 0 is the default and is omitted, so a first login and a missing field read the
		/// same.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name = "isReconn", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int isReconn
		{
			get { return _isReconn; }
			set { _isReconn = value; }
		}

		private MRoleDataObj _data;
		[ProtoMember(2, IsRequired = false, Name = "data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public MRoleDataObj data
		{
			get { return _data; }
			set { _data = value; }
		}

		/// <summary>
		/// 已激活的卡id
		/// </summary>
		private readonly List<int> _kaIdList = new List<int>();
		/// <summary>
		/// Repeated field with no setter: protobuf-net adds decoded ids to this list, written
		/// unpacked with one tag per id, and it stays empty when none were sent.
		/// </summary>
		[ProtoMember(3, Name = "kaIdList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public List<int> kaIdList
		{
			get { return _kaIdList; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// 退出--10_4（服务器发出）
	/// </summary>
	[ProtoContract(Name = "Msg_10_4_")]
	[Serializable]
	public partial class Msg_10_4_ : IExtensible
	{
		private string _tis = string.Empty;
		/// <summary>
		/// Empty by default, so a notice without text reads as empty.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name = "tis", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string tis
		{
			get { return _tis; }
			set { _tis = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
