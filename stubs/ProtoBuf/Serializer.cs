// Stand-in for the app's ProtoBuf.Serializer byte-array helpers (serialize / deserialize<T>), handed on to protobuf-net's RuntimeTypeModel.Default.
using System.IO;
using ProtoBuf.Meta;

namespace ProtoBuf
{
	public static class Serializer
	{
		public static byte[] serialize(object obj)
		{
			using (MemoryStream ms = new MemoryStream()) { RuntimeTypeModel.Default.Serialize(ms, obj); return ms.ToArray(); }
		}

		public static T deserialize<T>(byte[] data)
		{
			using (MemoryStream ms = new MemoryStream(data ?? new byte[0])) return (T)RuntimeTypeModel.Default.Deserialize(ms, null, typeof(T));
		}
	}
}
