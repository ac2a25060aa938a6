// Stand-in for UnityEngine.WWWForm: text fields, posted as application/x-www-form-urlencoded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }
}
