/*
 * Protobuf-net contract for one file or folder entry of a 20_1 reply, name as field 1 and size as
 * field 2; UIAppInfo compares size with the local size to pick files to fetch.
 */
using ProtoBuf;
using System;


namespace game
{
	/// <summary>
	/// 文件或文件夹--20_1返回
	/// </summary>
	[ProtoContract(Name = "MFileObj")]
	[Serializable]
	public partial class MFileObj : IExtensible
	{
		private string _name = string.Empty;
		[ProtoMember(1, IsRequired = false, Name = "name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		/// <summary>
		/// 文件夹为其中所有文件的大小之和
		/// </summary>
		private long _size;
		/// <summary>
		/// long holds totals beyond int's 2,147,483,647; a zero size is the default and omitted.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name = "size", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long size
		{
			get { return _size; }
			set { _size = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
