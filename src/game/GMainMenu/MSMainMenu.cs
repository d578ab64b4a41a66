/*
 * Protobuf-net contracts for group 20 traffic. Each request class (Msg_20_1, Msg_20_3, Msg_20_4)
 * is built and sent by HandleMessage. The same name with a trailing underscore is the reply class
 * that the matching Recv method deserializes. List fields are read-only and created up front, so
 * deserializing appends to them and a reply without entries yields an empty list, not null.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;


namespace game.GMainMenu
{

	//运营后台地址
  	[ProtoContract(Name = "Msg_20_1")]
  	[Serializable]
	public class Msg_20_1 : IExtensible
	{
		private string _path = string.Empty;
		[ProtoMember(1, IsRequired = false, Name = "path", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string path
		{
			get { return _path; }
			set { _path = value; }
		}
		
		/// <summary>
		/// Values equal to the default, 0 here, are left off the wire, so the receiver cannot tell
		/// 0 from absent.
		/// </summary>
		private int _optId;
		[ProtoMember(2, IsRequired = false, Name = "optId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int optId
		{
			get { return _optId; }
			set { _optId = value; }
		}
		
		/// <summary>
		/// HandleMessage fills this from GlobalManager.Platform_ID.
		/// </summary>
		private int _type;
		[ProtoMember(3, IsRequired = false, Name = "type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int type
		{
			get { return _type; }
			set { _type = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// 运营后台--20_1返回
	/// </summary>
	[ProtoContract(Name = "Msg_20_1_")]
	[Serializable]
	public partial class Msg_20_1_ : IExtensible
	{
		private int _optId;
		/// <summary>
		/// Wire tags do not follow declaration order here (fileList 1, optId 2, freelist 3, data
		/// 4); only the tag numbers have to match the sender.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name = "optId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int optId
		{
			get { return _optId; }
			set { _optId = value; }
		}
		
		private MRoleDataObj _data;
		/// <summary>
		/// Stays null when the reply has no data field, since its default is null.
		/// </summary>
		[ProtoMember(4, IsRequired = false, Name = "data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public MRoleDataObj data
		{
			get { return _data; }
			set { _data = value; }
		}

		/// <summary>
		/// Getter only: protobuf-net adds each decoded MFileObj to this existing list.
		/// HandleMessage passes it on in case 8 of RecvMainMunuData.
		/// </summary>
		private readonly List<MFileObj> _fileList = new List<MFileObj>();
		[ProtoMember(1, Name = "fileList", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<MFileObj> fileList
		{
			get { return _fileList; }
		}

		private readonly List<int> _freelist = new List<int>();
		/// <summary>
		/// TwosComplement uses plain varints, so a negative id costs ten bytes on the wire.
		/// </summary>
		[ProtoMember(3, Name = "freelist", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public List<int> freelist
		{
			get { return _freelist; }
		}


		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	//20_3
	[ProtoContract(Name = "Msg_20_3")]
  	[Serializable]
	public partial class Msg_20_3 : IExtensible
	{	
		private string _phoneid = string.Empty;
		[ProtoMember(1, IsRequired = false, Name = "phoneid", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string phoneid
		{
			get { return _phoneid; }
			set { _phoneid = value; }
		}
		
		/// <summary>
		/// Filled only when SendActiveInfoMove gets type "2"; left empty, it adds nothing to the
		/// message.
		/// </summary>
		private readonly List<int> _activeList = new List<int>();
		[ProtoMember(2, Name = "activeList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public List<int> activeList
		{
			get { return _activeList; }
		}
	
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[ProtoContract(Name = "Msg_20_3_")]
  	[Serializable]
	public partial class Msg_20_3_ : IExtensible
	{
		/// <summary>
		/// RecvActiveInfoMove marks each id listed here as an active card.
		/// </summary>
		private readonly List<int> _activeList = new List<int>();
		[ProtoMember(1, Name = "activeList", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public List<int> activeList
		{
			get { return _activeList; }
		}
	
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	//20_4
	[ProtoContract(Name = "Msg_20_4")]
  	[Serializable]
	public partial class Msg_20_4 : IExtensible
	{	
		private string _qrCode = string.Empty;
		/// <summary>
		/// SendActiveCard puts the caller's code here as is.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name = "qrCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string qrCode
		{
			get { return _qrCode; }
			set { _qrCode = value; }
		}
	
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[ProtoContract(Name = "Msg_20_4_")]
  	[Serializable]
	public partial class Msg_20_4_ : IExtensible
	{
		/// <summary>
		/// Card ids that RecvActiveCard switches on in XmlCards.
		/// </summary>
		private readonly List<int> _cardId = new List<int>();
		[ProtoMember(1, Name = "cardId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public List<int> cardId
		{
			get { return _cardId; }
		}
	
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
