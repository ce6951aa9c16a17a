/*
 * Saves the system-defined entries of T. The first call loads them through FindSystemDefine, and
 * later calls on the same object pass that list to Save again without reloading.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.Sms {
    public abstract class SmsBaseCollection<T> : ISmsBaseCollection where T : class, new() {
        private List<T> _list;
        public SmsBaseCollection( ) {
            this._list = new List<T>();
        }
        public void SaveSystemDefine() {
            if (this._list.Count == 0) {
                this._list.AddRange(this.FindSystemDefine());
            }
            this.Save(this._list);
        }

        protected abstract List<T> FindSystemDefine();
        protected abstract void Save(List<T> list);
    }
}
