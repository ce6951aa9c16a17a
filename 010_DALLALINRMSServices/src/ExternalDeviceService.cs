/*
 * Sends a light command over a serial port when a table changes state, provided the table-light
 * feature is enabled in config. The port and a table-to-light map are read from ConfigUtil, and
 * the table's light number is looked up in that map. A short command built from the number is
 * written through SerialContact, and errors are logged rather than thrown.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    public class ExternalDeviceService
    {
        static ExternalDeviceService _instance;
        /// <summary>
        /// Each read of Instance builds and stores a new object.
        /// </summary>
        public static ExternalDeviceService Instance { get { return _instance =new ExternalDeviceService(); } }


        private ExternalDeviceService()
        { }

     

        /// <summary>
        /// 开台后自动开灯
        /// </summary>
        /// <param name="tableSerial"></param>
        /// <param name="status">0默认，1预约，2开台</param>
        public void AutoTurnOnLight(string tableSerial,int status)
        {

            try
            {

                //是否开启开台点灯
                if (!ConfigUtil.IsOpenTableWithTurnOnLight)
                    return;

                //开灯串口号
                string port = ConfigUtil.AutoTurnOnLightPort;
                //餐桌灯光配置
                string tableLightConfig = ConfigUtil.AutoTurnOnLightTableMap;
                int lightNo = 0;//灯号默认为0
                if (!string.IsNullOrEmpty(port) && !string.IsNullOrEmpty(tableLightConfig))
                {
                    //格式：A01|0,A02|1,A03|2
                    var tableInfos = tableLightConfig.Split(',')?.ToList()?.Select(x => new { tableSerial = x.Split('|')[0], lightNo = TryConvertUtil.ToInt(x.Split('|')[1]) }).ToList();
                    if (tableInfos != null && tableInfos.Count > 0)
                    {
                        // An unknown table serial falls back to light 0.
                        lightNo = tableInfos.Find(x => x.tableSerial == tableSerial)?.lightNo ?? 0;
                    }

                    //发送开灯下位机命令
                    string code = string.Format("!d{0}k#", (char)(lightNo + 48));
                    if (status == 2)
                    {
                        code = string.Format("!d{0}g#", (char)(lightNo + 48));
                    }
                    DALLALIN.RMS.Infrastructure.Util.SerialContact serial = new Infrastructure.Util.SerialContact(port, 9600);

                    // The command is written only on this branch: connect, log the result, set
                    // timeouts of 200 and 200, write the command, then close the port.
                    if (!serial.Opened)
                    {
                        ActionMessage am = serial.Connect();
                        LogUtil.Debug($"串口{port}连接结果:{CommonUtil.ToJSON2(am)}");
                        serial.SetTimeOut(200, 200);

                        LogUtil.Debug($"开/关灯,{status},推送指令:{code}");
                        serial.Write(code);
                        serial.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("开台后自动开灯error", ex);
            }
        }


    }
}
