using System;

namespace Obtanix.Milero
{
    /// <summary>
    /// リソースのロードに失敗した場合に投げられるException
    /// </summary>
    public class ResourceLoadException : Exception
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="inner">内部例外</param>
        public ResourceLoadException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
