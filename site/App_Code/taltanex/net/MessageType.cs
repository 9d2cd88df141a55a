using System;

namespace taltanex.net
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 请求
        /// </summary>
        Request = 0,

        /// <summary>
        /// 响应
        /// </summary>
        Response = 1,

        /// <summary>
        /// 异常
        /// </summary>
        Exception = 2
    }
}
