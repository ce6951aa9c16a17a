/*
 * A MessagePack formatter resolver for PromoBaseVModel only. GetFormatter looks the requested type
 * up in a one-entry table and returns a new PromoBaseVModelMessagePackFormatter for it, or null
 * for any other type. Each type is resolved once, in the static constructor of the generic
 * FormatterCache<T>, so later calls just read the cached field. Callers use the single Instance
 * because the constructor is private.
 */
using MessagePack.Formatters;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace MessagePackResolvers
{

    internal class PromoFormatterResolver
        : global::MessagePack.IFormatterResolver
    {
        private PromoFormatterResolver()
        {
        }
        public IMessagePackFormatter<T> GetFormatter<T>()
        {
            return FormatterCache<T>.Formatter;
        }

        public static readonly global::MessagePack.IFormatterResolver Instance = new PromoFormatterResolver();

        private static class FormatterCache<T>
        {
            internal static readonly IMessagePackFormatter<T> Formatter;

            static FormatterCache()
            {
                var f = FormatterLookup.FindFormatterType(typeof(T));
                // For an unknown type, Formatter stays null, which MessagePack reads as "not
                // handled here".
                if (f != null)
                {
                    FormatterCache<T>.Formatter = (IMessagePackFormatter<T>)f;
                }
            }
        }

        private static class FormatterLookup
        {
            // concreate type -> generated formatter's lookup

            static readonly global::System.Collections.Generic.Dictionary<global::System.Type, int> closedTypeLookup = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(1)
            {
                { typeof(DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PromoBaseVModel), 0 },
            };

            internal static object FindFormatterType(global::System.Type t)
            {
                int key;
                // A listed type maps to a case number below. Adding a type needs both a table
                // entry and a matching case, otherwise the default returns null.
                if (closedTypeLookup.TryGetValue(t, out key))
                {
                    switch (key)
                    {
                        case 0: return new global::DALLALIN.RMS.BusinessLogicCommon.PromoBaseVModelMessagePackFormatter();
                        default: return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
