// Stand-in for Obravel.ByteParser, the maker's byte parser, which is not served here.
// DTOs become bytes and back through System.Text.Json.
using System;
using System.Text.Json;
using Obravel.ByteParser.Types;

namespace Obravel.ByteParser.Types
{
    public interface IBaseDTO
    {
    }

    public abstract class BaseDTO : IBaseDTO
    {
    }
}

namespace Obravel.ByteParser.DataTypes
{
    public static class DataTypeExtensions
    {
        public static byte[] ToBytes(this IBaseDTO dataContract, Type type) =>
            JsonSerializer.SerializeToUtf8Bytes(dataContract, type);

        // Empty bytes stand for a missing part
        public static T ToDataType<T>(this byte[] bytes) =>
            bytes.Length == 0 ? default(T) : JsonSerializer.Deserialize<T>(bytes);
    }
}
