// Stand-in for Itenso's RTF converter (outside code, not served): the members the New Feedback
// form calls to turn the editor's RTF into HTML. The conversion is handed on to RtfPipe.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Itenso.Rtf.Interpreter;

namespace Itenso.Rtf
{
    public interface IRtfDocument
    {
        string Rtf { get; }
    }
}

namespace Itenso.Rtf.Interpreter
{
    public class RtfDocument : IRtfDocument
    {
        public RtfDocument(string rtf)
        {
            Rtf = rtf;
        }

        public string Rtf { get; }
    }
}

namespace Itenso.Rtf.Support
{
    public static class RtfInterpreterTool
    {
        public static IRtfDocument BuildDoc(string rtf)
        {
            return new RtfDocument(rtf);
        }
    }
}

namespace Itenso.Rtf.Converter.Html
{
    public class RtfHtmlConvertSettings
    {
        /// <summary>
        /// How special characters are written, as "Name=text,Name=text" (LeftSingleQuote,
        /// RightSingleQuote, LeftDoubleQuote, RightDoubleQuote).
        /// </summary>
        public string SpecialCharsRepresentation { get; set; }
    }

    public class RtfHtmlConverter
    {
        private static readonly Dictionary<string, char> specialChars = new Dictionary<string, char>
        {
            { "LeftSingleQuote", '\u2018' }, { "RightSingleQuote", '\u2019' },
            { "LeftDoubleQuote", '\u201C' }, { "RightDoubleQuote", '\u201D' }
        };

        private readonly IRtfDocument document;
        private readonly RtfHtmlConvertSettings settings;

        public RtfHtmlConverter(IRtfDocument document, RtfHtmlConvertSettings settings)
        {
            this.document = document;
            this.settings = settings;
        }

        public string Convert()
        {
            string html = RtfPipe.Rtf.ToHtml(document.Rtf);
            foreach (string pair in (settings?.SpecialCharsRepresentation ?? "").Split(','))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && specialChars.TryGetValue(parts[0].Trim(), out char special))
                {
                    html = html.Replace("&#" + (int)special + ";", parts[1]).Replace(special.ToString(), parts[1]);
                }
            }
            return html;
        }

        /// <summary>
        /// True when the document holds a picture.
        /// </summary>
        public bool GetImageCountInDocument()
        {
            return Regex.IsMatch(document.Rtf, @"(?<!\\)(\\\\)*\\pict(?![a-z])");
        }
    }
}
