/*
 * Lets a bool form field be posted as 1 or 0.
 */
using UnityEngine;

namespace Obtanix.Web {
	public static class UnityExtensions {
		public static void AddField(this WWWForm form, string fieldName, bool value) { form.AddField(fieldName, value ? 1 : 0); }
	}
}
