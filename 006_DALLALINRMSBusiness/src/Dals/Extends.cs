/*
 * Escapes strings for MySQL with MySqlConnector's MySqlHelper, returning null or empty input
 * unchanged.
 */
using MySqlConnector;

namespace DALLALIN.RMS.Business.Dals;

public static class Extends
{
   public static string ToEscapeString(this string self)
   {
       if (!StringExtend.IsNullOrEmpty(self))
       {
           self = MySqlHelper.EscapeString(self);
       }
       return self;
   }
}
