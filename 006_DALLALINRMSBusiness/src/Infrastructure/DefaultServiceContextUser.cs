/*
 * Carries the logged-in user's LoginInfo and implements IServiceContextUser. User stays null until
 * assigned, and the class is marked serializable.
 */
using System;

namespace DALLALIN.RMS.Business.Infrastructure
{
    [Serializable]
    public class DefaultServiceContextUser : DALLALIN.RMS.DTO.Common.IServiceContextUser
    {

        private DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models.LoginInfo _user;
        public DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models.LoginInfo User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }
    }
}
