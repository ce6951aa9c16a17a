/*
 * Lazily creates one shared T per closed generic type, using double-checked locking so that
 * concurrent first reads still build only one instance.
 */
using System;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure {
	public class SingleObject<T> where T : class {
		/// <summary>
		/// 单个实例
		/// </summary>
		private static T _instance;

		/// <summary>
		/// 线程同步键
		/// </summary>
		private static readonly object _syncObject = new object();

		public static T Instance {
			get {
				if (_instance != null) {
					return _instance;
				}
				lock (_syncObject) {
					if (_instance == null) {
						// Passing true lets a non-public parameterless constructor be used.
						_instance = (T)Activator.CreateInstance(typeof(T), true);
					}
				}
				return _instance;
			}
		}
	}
}
