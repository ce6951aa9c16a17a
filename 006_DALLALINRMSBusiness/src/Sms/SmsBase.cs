/*
 * Holds one T in Info; a null argument falls back to an overridden GetDefault, and if that is null
 * too the constructor throws ArgumentNullException.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO.SMS;
using System;

namespace DALLALIN.RMS.Business.Sms {
    public abstract class SmsBase<T> where T : class, new() {
        protected static object _lock = new object();
        protected T _defaultBase;
        public T Info {
            get;
            private set;
        }

        public SmsBase(T t) {
            this.SetDefault();
            this.Info = t;
            if (this.Info == null) {
                this.Info = this._defaultBase;
            }
            if (this.Info == null) {
                throw new ArgumentNullException("t");
            }
        }
        public SmsBase() : this(null) {
        }

        private void SetDefault() {
            if (this._defaultBase == null) {
                lock (_lock) {
                    // The static lock is shared per closed type T, so GetDefault calls for one T
                    // never run at the same time.
                    this._defaultBase = this._defaultBase ?? this.GetDefault();
                }
            }
        }
        protected virtual T GetDefault() {
            return default(T);
        }
    }
}
