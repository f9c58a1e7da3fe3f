using System;
using System.Security;
using System.Text;

namespace Reports
{
  /// <summary>
  /// Baut den XML-Text eines Reports auf. XmlAppendFormat maskiert die Argumente für XML,
  /// AppendFormat und Append übernehmen den Text unverändert.
  /// </summary>
  public class XmlStringBuilder
  {
    private readonly StringBuilder m_builder = new StringBuilder();

    public void XmlAppendFormat(string _format, params object[] _args)
    {
      object[] escaped = new object[_args.Length];
      for (int i = 0; i < _args.Length; i++)
      {
        escaped[i] = _args[i] is IFormattable ? _args[i] : _args[i] == null ? "" : SecurityElement.Escape(_args[i].ToString());
      }
      m_builder.AppendFormat(_format, escaped);
    }

    public void AppendFormat(string _format, params object[] _args)
    {
      m_builder.AppendFormat(_format, _args);
    }

    public void Append(string _text)
    {
      m_builder.Append(_text);
    }

    public override string ToString()
    {
      return m_builder.ToString();
    }
  }
}
