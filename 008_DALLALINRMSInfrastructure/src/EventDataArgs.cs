using System;

namespace DALLALIN.RMS.Infrastructure
{
  /// <summary>
  /// 事件数据传输信息类
  /// </summary>
  public class EventDataArgs<T> : EventArgs
  {
    /// <summary>
    /// 数据
    /// </summary>
    public T Data { get; set; }

    /// <summary>
    /// 构造方法
    /// </summary>
    public EventDataArgs(T data)
    {
      // Stores the reference as given; null is accepted, and later changes through the setter
      // replace it.
      this.Data = data;
    }
  }
}
