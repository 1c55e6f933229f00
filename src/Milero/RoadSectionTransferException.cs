using System;

namespace Obtanix.Milero
{
    /// <summary>
    /// 道路区画の引継に失敗した場合に投げられるException
    /// </summary>
    public class RoadSectionTransferException : Exception
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="inner">内部例外</param>
        public RoadSectionTransferException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
