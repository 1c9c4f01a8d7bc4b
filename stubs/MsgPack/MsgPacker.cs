// Stand-in for the MsgPack packer the game's HttpRequest2 unpacks server replies with: hands on to
// the MessagePack package; maps come back as Dictionary<string, object>, as the game reads them.
using System.Collections.Generic;
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
    public class MsgPacker
    {
        public object Unpack(byte[] buf, int offset, int size)
        {
            byte[] data = new byte[size];
            System.Array.Copy(buf, offset, data, 0, size);
            return Convert(MessagePackSerializer.Deserialize<object>(data, ContractlessStandardResolver.Options));
        }

        private static object Convert(object value)
        {
            var map = value as IDictionary<object, object>;
            if (map != null)
            {
                var dic = new Dictionary<string, object>();
                foreach (KeyValuePair<object, object> pair in map)
                {
                    dic[pair.Key.ToString()] = Convert(pair.Value);
                }
                return dic;
            }
            var array = value as object[];
            if (array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = Convert(array[i]);
                }
            }
            return value;
        }
    }
}
