/*
 * Writes a registered PromoBaseVModel subtype as a short type name followed by that subtype's own
 * MessagePack payload, and reads it back by looking the name up, so promos typed as the base class
 * round-trip as their concrete types. The static constructor fills two dictionaries once, one
 * keyed by runtime Type for writing and one keyed by name for reading, and both are only read
 * afterwards. A subtype must be registered before it can be written or read.
 */
using MessagePack;
using MessagePack.Formatters;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    public class PromoBaseVModelMessagePackFormatter : IMessagePackFormatter<PromoBaseVModel>
    {
        /// <summary>
        /// Signature used for reading a promo (stored in _deserializers).
        /// </summary>
        private delegate PromoBaseVModel SerializeItemDelegate(
            ref MessagePackReader reader,
            MessagePackSerializerOptions options
        );

        /// <summary>
        /// Signature used for writing a promo (stored in _serializers).
        /// </summary>
        private delegate void DeserializeItemDelegate(
            ref MessagePackWriter writer,
            PromoBaseVModel value,
            MessagePackSerializerOptions options
        );


        /// <summary>
        /// Keyed by exact runtime type: holds the name's length, the name and the writer for that
        /// type; sized for the 21 registrations below.
        /// </summary>
        static readonly Dictionary<Type, (int length, string type, DeserializeItemDelegate delegateMethod)> _serializers = new(21);
        /// <summary>
        /// Keyed by the short type name written in the stream.
        /// </summary>
        static readonly Dictionary<string, SerializeItemDelegate> _deserializers = new(21);

        static PromoBaseVModelMessagePackFormatter()
        {
            Register<PromoManualSingleReduceVModel>(); 
            Register<PromoManualSingleDiscountVModel>();
            Register<PromoManualOrderReduceVModel>();
            Register<PromoManualOrderDiscountVModel>();
            Register<PromoManualItemFreeVModel>();
            Register<PromoManualFreeOrderVModel>();
            Register<PromoActivitySpecialVModel>();
            Register<PromoActivityMemberPriceVModel>();
            Register<PromoActivityMemberDayVModel>();
            Register<PromoActivityOrderDiscountVModel>();
            Register<PromoActivityFullReduceVModel>();
            Register<PromoActivityItemDiscountVModel>();
            Register<PromoActivityCategoryDiscountVModel>();
            Register<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.DiscountCouponVModel>();
            Register<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.GoodsCouponVModel>();
            Register<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.VoucherCouponVModel>();
            Register<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.WhichNumDiscountCouponVModel>();
            Register<PromoAutoRoundoffVModel>();
            Register<PromoManualRoundoffVModel>();
            Register<MeituanTakeoutPromoVModel>();
            Register<ElemeTakeoutPromoVModel>();
        }

        /// <summary>
        /// T's short Name, without namespace, is the wire key, so a second type with the same Name
        /// would replace the first type's reader.
        /// </summary>
        private static void Register<T>() where T : PromoBaseVModel
        {
            var type = typeof(T).Name;
            // The cast lets the writer use T's own formatter from the options instead of recursing
            // back into this formatter for PromoBaseVModel.
            _serializers[typeof(T)] = (type.Length, type, (ref MessagePackWriter writer, PromoBaseVModel value, MessagePackSerializerOptions options) =>
            {
                MessagePackSerializer.Serialize(ref writer, (T)value, options);
            });
            // The lambda can be static because T comes from the generic method itself and nothing
            // is captured.
            _deserializers[type] = static (ref MessagePackReader reader, MessagePackSerializerOptions options) => MessagePackSerializer.Deserialize<T>(ref reader, options);
        }

        public PromoBaseVModel Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            // The header's count is read but not used; the name and payload follow directly.
            reader.ReadArrayHeader();
            var type = reader.ReadString();
            if (_deserializers.TryGetValue(type, out var deserializeItemDelegate))
            {
                return deserializeItemDelegate(ref reader, options);
            }
            // An unknown type name returns null after the payload is skipped.
            reader.Skip();
            return default;
        }

        public void Serialize(ref MessagePackWriter writer, PromoBaseVModel value, MessagePackSerializerOptions options)
        {
            // Matching is by exact runtime type, so a subclass of a registered type is not found
            // here and nothing is written for it.
            if (_serializers.TryGetValue(value.GetType(), out var serializeKeyItemDelegate))
            {
                // The header count written is the stored name length, followed by the name and
                // then the payload.
                writer.WriteArrayHeader(serializeKeyItemDelegate.length);
                writer.Write(serializeKeyItemDelegate.type);
                serializeKeyItemDelegate.delegateMethod(ref writer, value, options);
            }
        }
    }
}
