/*
 * Provides one process-wide JsonSerializerSettings, created on first request, and the routine that
 * applies this project's defaults to it or to any settings object a caller passes in.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace DALLALIN.RMS.Infrastructure
{
   public static class DefaultJsonSetting
    {
        private static readonly object locker = new object();
        private static JsonSerializerSettings _setting = null;


        public static JsonSerializerSettings GetDefaultSetting()
        {
            // The outer check skips the lock once the instance exists; the inner check stops a
            // thread that waited on the lock from building a second one.
            if (_setting == null)
            {
                lock (locker)
                {
                    if (_setting == null)
                    {
                        _setting = new JsonSerializerSettings();
                        SetDefaultSetting(_setting);
                    }
                }
            }
            return _setting;
        }

        public static void SetDefaultSetting(JsonSerializerSettings setting)
        {
            setting.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat; //微软日期格式
            setting.DateFormatString = "yyyy-MM-dd HH:mm:ss";//默认格式秒级
            setting.DateParseHandling = DateParseHandling.DateTime;
            if (null != setting.Converters)
            {
                // The converter is added only when none of exactly that type is present, so
                // repeated calls on the same settings don't stack duplicates; a subclass would not
                // count as a match.
                if(setting.Converters.FirstOrDefault(p=>p!=null && p.GetType()== typeof(RMSDateTimeConverter)) ==null)
                {
                    setting.Converters.Add(new RMSDateTimeConverter());
                }
            }

            // Members whose value is null are left out of the output.
            setting.NullValueHandling = NullValueHandling.Ignore;
        }



    }
}
