/*
 * Protobuf-net contract for one main menu image entry: a name, a URL and a size, on wire tags 1 to
 * 3. Strings start empty rather than null. The extension object keeps any fields this class does
 * not declare.
 */
using ProtoBuf;
using System;


namespace game.GMainMenu
{
	/// <summary>
	/// 主菜单图片--20_1返回
	/// </summary>
	[ProtoContract(Name = "MMainImageObj")]
	[Serializable]
	public partial class MMainImageObj : IExtensible
	{
		/// <summary>
		/// Starts as "" to match its DefaultValue, so an image sent without a name reads back as ""
		/// and protobuf-net leaves an empty value off the wire.
		/// </summary>
		private string _imgName = string.Empty;
		[ProtoMember(1, IsRequired = false, Name = "imgName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string imgName
		{
			get { return _imgName; }
			set { _imgName = value; }
		}
		
		private string _url = string.Empty;
		[ProtoMember(2, IsRequired = false, Name = "url", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string url
		{
			get { return _url; }
			set { _url = value; }
		}
		
		private int _size;
		[ProtoMember(3, IsRequired = false, Name = "size", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int size
		{
			get { return _size; }
			set { _size = value; }
		}


	
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

}
