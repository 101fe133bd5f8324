/*
 * Protobuf contracts for a request head and a one-string test request and response; each
 * ProtoMember number is the field's wire tag, so the other side must use the same numbers.
 */
using ProtoBuf;

namespace DalmeVan.Pack
{
    [ProtoContract]
    public class RequestHead
    {
        [ProtoMember(1)]
        public int MsgId;
        [ProtoMember(2)]
        public int ActionId;
        [ProtoMember(3)]
        public string SessionId;
        [ProtoMember(4)]
        public int UserId;
    }

    [ProtoContract]
    public class RequestTest
    {
        [ProtoMember(1)]
        public string TestRequest;
    }

    [ProtoContract]
    public class ResponseTest
    {
        [ProtoMember(1)]
        public string TestResponse;
    }
}
