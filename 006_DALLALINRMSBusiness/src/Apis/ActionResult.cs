/*
 * Holds an API reply as status, payload and message, and its string form is the payload text.
 */
namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 请求返回
    /// </summary>
    public class ActionResult
    {
        public int status { get; set; }
        public object data { get; set; }
        public string msg { get; set; }


        public string GetDataString() {
            if (data == null) { 
                return string.Empty;
            }
            return data.ToString();
        }

        /// <summary>
        /// Lets a reply be used where a string is expected; a missing payload gives an empty
        /// string.
        /// </summary>
        public static implicit operator string(ActionResult d)
        {
            return d.GetDataString();
        }
    }
}
