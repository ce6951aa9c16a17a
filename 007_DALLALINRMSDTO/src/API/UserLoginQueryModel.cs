using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 用户登录
    /// </summary>
    [DataContract]
    public class UserLoginQueryModel
    {
        /// <summary>
        /// 登录账号
        /// </summary>
        [DataMember(IsRequired = true)]
        [Required(ErrorMessage = "登陆账号不能为空!")]
        public string LoginName { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        [DataMember]
        public string Password { get; set; }

    }
}
