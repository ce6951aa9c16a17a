/*
 * Pairs a login user ID with an operation type; [Serializable] allows runtime serializers to copy
 * it.
 */
using System;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 授权模型
    /// </summary>
    [Serializable]
    public class AuthorizationModel
    {
        public int LoginUserId { get; set; }

        public DALLALIN.RMS.Infrastructure.POSSystem.Operation OperationType { get; set; }
    }
}
