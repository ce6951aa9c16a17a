/*
 * Holds MQTT connection settings: host, integer port, and the user name and password strings for
 * login.
 */
using DALLALIN.RMS.DTO.DataModel;
using System.ComponentModel.DataAnnotations;

namespace DALLALIN.RMS.DTO.DataDTO
{
    public class MqttConfigInfoResultDTO
    {
        public string host { get; set; }//服务器地址
        public int port { get; set; }//端口
        public string userName { get; set; }//用户名
        public string password { get; set; }//密码
    }
}
