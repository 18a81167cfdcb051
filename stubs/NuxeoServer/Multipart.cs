// Stand-in for the Nuxeo repository server: reads the multipart/form-data bodies of FileManager.Import calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NuxeoServer
{
    public class Part
    {
        public string Name, FileName, ContentType;
        public byte[] Data;
    }

    public static class Multipart
    {
        public static List<Part> Parse(byte[] body, string contentType)
        {
            var boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            if (boundary.Length == 0) throw new FormatException("Not a multipart body");
            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            var parts = new List<Part>();
            var start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                start += delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                var headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                var next = IndexOf(body, delimiter, headerEnd);
                if (headerEnd < 0 || next < 0) break;
                var headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                var dataStart = headerEnd + 4;
                var dataEnd = next - 2; // the CRLF before the delimiter
                var disposition = Regex.Match(headers, "Content-Disposition:([^\r\n]*)", RegexOptions.IgnoreCase).Groups[1].Value;
                parts.Add(new Part
                {
                    Name = Regex.Match(disposition, "\\bname=\"([^\"]*)\"").Groups[1].Value,
                    FileName = Regex.Match(disposition, "filename=\"([^\"]*)\"") is Match f && f.Success ? f.Groups[1].Value : null,
                    ContentType = Regex.Match(headers, "Content-Type:\\s*([^\r\n]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim(),
                    Data = body.Skip(dataStart).Take(Math.Max(0, dataEnd - dataStart)).ToArray(),
                });
                start = next;
            }
            return parts;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = Math.Max(from, 0); i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
