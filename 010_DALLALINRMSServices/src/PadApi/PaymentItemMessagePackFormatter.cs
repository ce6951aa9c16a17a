/*
 * Converts payment items held through the IPaymentItem interface to and from MessagePack by
 * wrapping each one in a two-element array. The first element is a string tag naming the concrete
 * type, and the second is that type's own serialized body. Serialize picks the tag by matching the
 * runtime type. Deserialize reads the tag back and hands the rest of the stream to the serializer
 * for the matching class. The two methods share no state, so they only have to agree on the tag
 * strings and the array layout, and any change on one side must be mirrored on the other.
 */
using System;
using MessagePack;
using MessagePack.Formatters;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// Handles the interface type as a whole rather than each class. The concrete classes are
    /// written and read by whatever formatters the passed options resolve for them.
    /// </summary>
    public class PaymentItemMessagePackFormatter : IMessagePackFormatter<IPaymentItem>
    {
        public IPaymentItem Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            // A nil marker stands for a null item and is consumed here, so the array header below
            // is only read when a value is present.
            if (reader.TryReadNil())
            {
                return null;
            }
            // The element count in the header is read but not checked; the code assumes exactly
            // two elements, as Serialize writes them.
            reader.ReadArrayHeader();
            // The tag is matched by exact, case-sensitive string comparison, so "cashPaymentItem"
            // would not match any case and would reach the exception below.
            var typeName = reader.ReadString();
            switch (typeName)
            {
                case "CashPaymentItem":
                    // Each branch reads the second array element as the named class with the same
                    // options and returns it through the interface, leaving the reader just past
                    // the whole wrapper.
                    return MessagePackSerializer.Deserialize<CashPaymentItem>(ref reader, options);
                case "MemberCardPaymentItem":
                    return MessagePackSerializer.Deserialize<MemberCardPaymentItem>(ref reader, options);
                case "BankCardPaymentItem":
                    return MessagePackSerializer.Deserialize<BankCardPaymentItem>(ref reader, options);
                case "ThirdCustomPaymentItem":
                    return MessagePackSerializer.Deserialize<ThirdCustomPaymentItem>(ref reader, options);
                case "MTTakeoutPaymentItem":
                    return MessagePackSerializer.Deserialize<MTTakeoutPaymentItem>(ref reader, options);
                case "ElmTakeoutPaymentItem":
                    return MessagePackSerializer.Deserialize<ElmTakeoutPaymentItem>(ref reader, options);
                case "DyTakeoutPaymentItem":
                    return MessagePackSerializer.Deserialize<DyTakeoutPaymentItem>(ref reader, options);
                case "OnlineBankPaymentItem":
                    return MessagePackSerializer.Deserialize<OnlineBankPaymentItem>(ref reader, options);
                case "CreditPaymentItem":
                    return MessagePackSerializer.Deserialize<CreditPaymentItem>(ref reader, options);
                case "FreePaymentItem":
                    return MessagePackSerializer.Deserialize<FreePaymentItem>(ref reader, options);
                case "VoucherPaymentItem":
                    return MessagePackSerializer.Deserialize<VoucherPaymentItem>(ref reader, options);
                case "SubscriptionPaymentItem":
                    return MessagePackSerializer.Deserialize<SubscriptionPaymentItem>(ref reader, options);
                case "AliPayPaymentItem":
                    return MessagePackSerializer.Deserialize<AliPayPaymentItem>(ref reader, options);
                case "WxPayPaymentItem":
                    return MessagePackSerializer.Deserialize<WxPayPaymentItem>(ref reader, options);
                case "UnionPayPaymentItem":
                    return MessagePackSerializer.Deserialize<UnionPayPaymentItem>(ref reader, options);
                case "GrouponPaymentItem":
                    return MessagePackSerializer.Deserialize<GrouponPaymentItem>(ref reader, options);

                // A tag with no case here stops deserialization with a NotSupportedException that
                // names the tag, rather than skipping the body.
                default:
                    throw new NotSupportedException("Unknown type: " + typeName);
            }
        }

        /// <summary>
        /// Writes the wrapper as [tag, body]. For a CashPaymentItem the output is an array header
        /// of 2, then the string "CashPaymentItem", then the item serialized by its own formatter.
        /// </summary>
        public void Serialize(ref MessagePackWriter writer, IPaymentItem value, MessagePackSerializerOptions options)
        {
            // Type patterns never match null, so a null value skips every case and reaches the
            // default branch.
            switch (value)
            {
                case CashPaymentItem x:
                    // The count must stay 2 because Deserialize reads exactly a tag and one body
                    // after the header.
                    writer.WriteArrayHeader(2);
                    // This string is what Deserialize switches on, so it must stay identical to
                    // the matching case label there.
                    writer.Write("CashPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case MemberCardPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("MemberCardPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case BankCardPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("BankCardPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case ThirdCustomPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("ThirdCustomPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case MTTakeoutPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("MTTakeoutPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case ElmTakeoutPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("ElmTakeoutPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case DyTakeoutPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("DyTakeoutPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case OnlineBankPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("OnlineBankPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case CreditPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("CreditPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case FreePaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("FreePaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case VoucherPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("VoucherPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case SubscriptionPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("SubscriptionPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case AliPayPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("AliPayPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case WxPayPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("WxPayPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case UnionPayPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("UnionPayPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;
                case GrouponPaymentItem x:
                    writer.WriteArrayHeader(2);
                    writer.Write("GrouponPaymentItem");
                    MessagePackSerializer.Serialize(ref writer, x, options);
                    break;

                // Both null and any IPaymentItem implementation not listed above are written as a
                // single nil, which Deserialize reads back as null.
                default:
                    writer.WriteNil();
                    break;
            }
        }
    }
}
