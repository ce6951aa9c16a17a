/*
 * Turns a parameterless instance getter, given as a MethodInfo, into a compiled Func<T, object> so
 * a value can be read through a delegate instead of reflective invocation.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 反射辅助：把属性的 get 方法编译成委托，避免每次取值都走 MethodInfo.Invoke
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// 由实例方法（通常是属性的 get 方法）生成 Func&lt;T, object&gt;。
        /// 方法可以声明在 T 的基类上；值类型的返回值会装箱。
        /// </summary>
        public static Func<T, object> CreateGetDelegate<T>(MethodInfo method)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }
            // The lambda calls the method on the instance with no arguments and must yield a
            // value, so static, parameterized and void methods are refused.
            if (method.IsStatic || method.GetParameters().Length != 0 || method.ReturnType == typeof(void))
            {
                throw new ArgumentException($"方法 {method.Name} 不是无参的实例取值方法", nameof(method));
            }

            ParameterExpression instance = Expression.Parameter(typeof(T), "instance");
            // A getter declared on a base of T gets an explicit cast. For example, T = Derived and
            // a method declared on Base convert the instance to Base before the call.
            Expression target = method.DeclaringType == typeof(T)
                ? (Expression)instance
                : Expression.Convert(instance, method.DeclaringType);
            // The result is boxed, so an int getter returns a boxed int.
            Expression body = Expression.Convert(Expression.Call(target, method), typeof(object));
            // Compile runs on every call here, so the gain comes only when the returned delegate
            // is reused.
            return Expression.Lambda<Func<T, object>>(body, instance).Compile();
        }
    }
}
