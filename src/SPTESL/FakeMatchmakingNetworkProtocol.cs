/*
 * Defines a UNET message that writes a packed count followed by a byte buffer, along with two
 * short message-type IDs.
 */
using UnityEngine.Networking;

namespace SPTESL
{
    public static class FakeMatchmakingNetworkProtocol
    {
        public class Message : MessageBase
        {
            public int byteCount;
            public byte[] buffer;

            public Message()
            {
            }

            public override void Serialize(NetworkWriter writer)
            {
                writer.WritePackedUInt32((uint)byteCount);
                writer.WriteBytesFull(buffer);
            }

            public override void Deserialize(NetworkReader reader)
            {
                // Reads the count back as a packed unsigned value and casts it to int.
                byteCount = (int)reader.ReadPackedUInt32();
                buffer = reader.ReadBytesAndSize();
            }
        }

        /// <summary>
        /// These are static but not readonly, so any code can change the IDs at runtime.
        /// </summary>
        public static short User_SendCustomDeck = 8000;
        public static short FakeMatchmaking_Backend_SendMatchConnectionInfo = 8001;
    }
}
