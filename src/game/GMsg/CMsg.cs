/*
 * Protobuf-net envelope for every message in both directions. evt carries group*100+sub, msgbody
 * the separately serialized inner message, and tis an optional text that doMsg shows as a tip.
 */
using ProtoBuf;
using System;



namespace game.GMsg
{
	/// <summary>
	/// Game_Msg
	/// </summary>
	[ProtoContract(Name = "CMsg")]
	[Serializable]
	public partial class CMsg : IExtensible
	{
		/// <summary>
		/// doMsg reads this as evt/100 for the group and evt%100 for the sub-event; e.g. 2003 is
		/// group 20, sub-event 3.
		/// </summary>
		private int _evt;
		[ProtoMember(1, IsRequired = false, Name = "evt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int evt
		{
			get { return _evt; }
			set { _evt = value; }
		}
		/// <summary>
		/// Stays null when no body is sent; doMsg then stops right after the tip and loading steps.
		/// </summary>
		private byte[] _msgbody;
		[ProtoMember(2, IsRequired = false, Name = "msgbody", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public byte[] msgbody
		{
			get { return _msgbody; }
			set { _msgbody = value; }
		}
		
		/// <summary>
		/// Defaults to "", which doMsg treats as no tip to show.
		/// </summary>
		private string _tis = string.Empty;
		[ProtoMember(3, IsRequired = false, Name = "tis", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
