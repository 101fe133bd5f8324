/*
 * Conversion helpers: JSON into plain Hashtable and ArrayList trees, protobuf messages to and from
 * bytes, request bodies framed with a length-prefixed head, ints and hex strings to and from
 * bytes, and objects created from a type name.
 */
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// 工具：json、protobuf、字节与十六进制串
/// </summary>
public class MHTool
{
    /// <summary>
    /// json 解析为 Hashtable、ArrayList、string、数字或bool
    /// </summary>
    public static object jsonDecode(string _json)
    {
        // DateParseHandling.None keeps date-like strings as strings instead of turning them into
        // DateTime values.
        using (JsonTextReader reader = new JsonTextReader(new StringReader(_json)) { DateParseHandling = DateParseHandling.None })
        {
            return toObject(JToken.ReadFrom(reader));
        }
    }

    static object toObject(JToken _token)
    {
        switch (_token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty property in ((JObject)_token).Properties())
                {
                    table[property.Name] = toObject(property.Value);
                }
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in _token)
                {
                    list.Add(toObject(item));
                }
                return list;
            default:
                // Leaves keep JValue's .NET value, with integers as long and reals as double:
                // {"a":[1,"x"]} becomes a Hashtable whose "a" is an ArrayList holding 1L and "x".
                return ((JValue)_token).Value;
        }
    }

    public static byte[] protobufEncode<T>(T _message)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            ProtoBuf.Serializer.Serialize(stream, _message);
            return stream.ToArray();
        }
    }

    public static T protobufDecode<T>(byte[] _bytes)
    {
        using (MemoryStream stream = new MemoryStream(_bytes))
        {
            return ProtoBuf.Serializer.Deserialize<T>(stream);
        }
    }

    /// <summary>
    /// Scut请求数据：4字节头长度、头、包体
    /// </summary>
    public static byte[] getScutRequestDataBuffer(byte[] _head, byte[] _body)
    {
        // A 10-byte head and a 20-byte body give 34 bytes: the length at 0..3, the head at 4..13
        // and the body from 14.
        byte[] buffer = new byte[4 + _head.Length + _body.Length];
        intToByteArray(_head.Length).CopyTo(buffer, 0);
        _head.CopyTo(buffer, 4);
        _body.CopyTo(buffer, 4 + _head.Length);
        return buffer;
    }

    public static string byteArrayToHexString(byte[] _bytes, int _start, int _length)
    {
        // Produces uppercase hex, two digits per byte.
        return Convert.ToHexString(_bytes, _start, _length);
    }

    public static byte[] hexStringToByteArray(string _hex)
    {
        // The input needs an even length and only hex digits, otherwise FormatException is thrown.
        return Convert.FromHexString(_hex);
    }

    public static byte[] intToByteArray(int _value)
    {
        // BitConverter keeps the machine's byte order, which is little-endian on common hardware,
        // so 10 becomes 0A 00 00 00.
        return BitConverter.GetBytes(_value);
    }

    public static int byteArrayToInt(byte[] _bytes)
    {
        return BitConverter.ToInt32(_bytes, 0);
    }

    /// <summary>
    /// 按类名创建实例
    /// </summary>
    public static T creatClassInstance<T>(string _className)
    {
        // The name must be assembly-qualified unless the type lives in this assembly or the core
        // library; an unknown name gives null, and CreateInstance then throws.
        return (T)Activator.CreateInstance(Type.GetType(_className));
    }
}
