// Stand-in for the Unity engine (UnityEngine): WWWForm, a url-encoded form body for WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine;

public class WWWForm {
    readonly StringBuilder body = new StringBuilder();

    public void AddField(string fieldName, string value) {
        if (body.Length > 0) body.Append('&');
        body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
    }

    public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

    public byte[] data => Encoding.UTF8.GetBytes(body.ToString());

    public Dictionary<string, string> headers {
        get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
    }
}
