/*
 * Serializes objects with MessagePack using contractless resolution plus a custom formatter for
 * polymorphic promo models. The two option sets differ only in whether NativeDateTimeResolver or
 * ContractlessStandardResolver comes first, which decides how DateTime values are encoded.
 * Deserialization tries the current order and, on any exception, reads the same bytes again with
 * the other order.
 */
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon;

/// <summary>
/// MessagePack 序列化 帮助类
/// </summary>
public static class MessagePackSerializerHelper
{
    #region 字段
    /// <summary>
    /// The promo formatter is consulted first, then NativeDateTimeResolver, so DateTime uses its
    /// native binary form instead of the standard timestamp.
    /// </summary>
    private static MessagePackSerializerOptions packSerializerOptions = MessagePackSerializerOptions.Standard.WithResolver(
        CompositeResolver.Create([new PromoBaseVModelMessagePackFormatter()],
        [
            NativeDateTimeResolver.Instance,
            ContractlessStandardResolver.Instance
        ]));

    /// <summary>
    /// Reversed order: DateTime goes through the contractless standard formatting. Only the
    /// fallback path in MessagePackDeserialize uses this.
    /// </summary>
    private static MessagePackSerializerOptions packSerializerOptionOld = MessagePackSerializerOptions.Standard.WithResolver(
        CompositeResolver.Create([new PromoBaseVModelMessagePackFormatter()],
        [
            ContractlessStandardResolver.Instance, 
            NativeDateTimeResolver.Instance
        ]));
    #endregion


    #region 公开方法

    /// <summary>
    /// Always writes with the current options, never packSerializerOptionOld.
    /// </summary>
    public static byte[] MessagePackSerialize<T>(T data) => MessagePackSerializer.Serialize(data, packSerializerOptions);

    public static byte[] MessagePackSerialize<T>(T data, MessagePackSerializerOptions options) => MessagePackSerializer.Serialize(data, options);

    /// <summary>
    /// MessagePack 反序列化
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static T MessagePackDeserialize<T>(this byte[] bytes)
    {
        try
        {
            using var innerStream = new MemoryStream(bytes);
            return MessagePackSerializer.Deserialize<T>(innerStream, packSerializerOptions);
        }
        catch (Exception)
        {
            // A new stream is needed because the failed attempt may have advanced the first one;
            // if this read also fails, its exception reaches the caller.
            using var innerStream = new MemoryStream(bytes);
            return MessagePackSerializer.Deserialize<T>(innerStream, packSerializerOptionOld);
        }
        
    }
    #endregion
}
