// Stand-in for O.Common.Public.OException (the host library's exception type, not available here):
// an Exception carrying a caption and a flag whose meaning the callers don't reveal; the flag is kept, not acted on.
using System;

namespace O.Common.Public
{
    /// <summary>
    /// 业务异常
    /// </summary>
    public class OException : Exception
    {
        public OException(string message, Exception innerException, bool flag)
            : base(message, innerException)
        {
            Flag = flag;
        }

        public OException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public OException(string caption, string message, bool flag)
            : base(message)
        {
            Caption = caption;
            Flag = flag;
        }

        /// <summary>
        /// 标题（仅 (caption, message, flag) 构造时有值）
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// 构造时传入的标志，原义不明，只保存
        /// </summary>
        public bool Flag { get; private set; }
    }
}
