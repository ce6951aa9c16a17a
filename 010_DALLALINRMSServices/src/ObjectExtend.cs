/*
 * Runs an action on an object and returns the same object, so calls can be chained.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 对象扩展
    /// </summary>
    public static class ObjectExtend
    {
        /// <summary>
        /// 对对象执行操作后返回该对象，便于在对象初始化表达式后继续赋值
        /// </summary>
        public static T LetAction<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
