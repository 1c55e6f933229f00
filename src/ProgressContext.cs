/*
 * Both values are fixed at construction, and the constructor does not check the progress range.
 */
namespace Obtanix {
	/// <summary>
	/// 進捗(0から1)とその説明
	/// </summary>
	public class ProgressContext<T> {
		public ProgressContext(float progress, T description) {
			Progress = progress;
			Description = description;
		}

		public float Progress { get; private set; }

		public T Description { get; private set; }
	}
}
