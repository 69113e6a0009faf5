// Stand-in for Unity's UNet messages (UnityEngine.Networking): a message writes itself into a NetworkWriter and
// reads itself back from a NetworkReader, byte for byte. Packed integers are 7-bit varints.
using System.IO;

namespace UnityEngine.Networking;

public abstract class MessageBase
{
	public virtual void Serialize(NetworkWriter writer) { }
	public virtual void Deserialize(NetworkReader reader) { }
}

public class NetworkWriter : BinaryWriter
{
	public NetworkWriter() : base(new MemoryStream()) { }

	public void WritePackedUInt32(uint value) => Write7BitEncodedInt((int)value);

	/// <summary>Writes the count, then the bytes; null is written as no bytes.</summary>
	public void WriteBytesFull(byte[] buffer)
	{
		WritePackedUInt32((uint)(buffer?.Length ?? 0));
		if (buffer != null) Write(buffer);
	}

	public byte[] ToArray() => ((MemoryStream)BaseStream).ToArray();
}

public class NetworkReader : BinaryReader
{
	public NetworkReader(byte[] buffer) : base(new MemoryStream(buffer)) { }

	public uint ReadPackedUInt32() => (uint)Read7BitEncodedInt();

	/// <summary>Reads what WriteBytesFull wrote; no bytes read back as null.</summary>
	public byte[] ReadBytesAndSize()
	{
		int count = (int)ReadPackedUInt32();
		return count == 0 ? null : ReadBytes(count);
	}
}
