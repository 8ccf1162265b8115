/*
 * Turns feed text that carries HTML and XML character references into plain text. DecodeCharSet
 * first collapses repeated &amp; escapes and flattens line breaks. It then replaces numeric
 * references one at a time, asking GetCharacterFromNumber for codes outside printable ASCII, and
 * finally runs a fixed series of named-entity replacements. Because the named pass comes last, a
 * named entity produced by numeric decoding is still decoded: "&#38;eacute;" becomes "&eacute;"
 * and then "é". Every replacement is an exact, case-sensitive match, so "&EACUTE;" is left as it
 * is.
 */
using System;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Engine
{
    public static class ParserUtil
    {
        private const int CDATA_LENGTH = 9;

        /// <summary>
        /// Works on the argument and returns the decoded copy; a null argument throws a
        /// NullReferenceException at the first IndexOf call.
        /// </summary>
        public static string DecodeCharSet(string content)
        {
            // Repeated until none remain so that multiply-escaped text collapses fully, e.g.
            // "&amp;amp;#233;" becomes "&#233;" and is then decoded below as a numeric entity.
            while (content.IndexOf("&amp;") >= 0)
            {
                content = content.Replace("&amp;", "&"); 
            }

            // Line breaks become spaces rather than being removed, so "a\r\nb" turns into "a  b"
            // with two spaces, and words on separate lines stay apart.
            content = content.Replace('\r', ' ');
            content = content.Replace('\n', ' ');

            // endPos marks the '&' of the current "&#" and startPos the ';' that closes it; conv
            // holds the replacement text.
            int startPos = 0;
            int endPos = 0;
            string conv = String.Empty;

            // take all injected characters first
            while (endPos >= 0)
            {
                // Always searches from the start: each found reference is replaced in place, so
                // the next search lands on the next one still left. A replacement that itself
                // forms a reference is decoded again, e.g. "&#38;#65;" gives "&#65;" and then "A".
                endPos = content.IndexOf("&#", 0);
                if (endPos < 0)
                    break;

                // Finds the first ';' after "&#". In "&#38 x; y" the code text becomes "38 x", and
                // the parse below throws, so one malformed reference aborts the whole decode.
                startPos = content.IndexOf(";", endPos); 
                // Without a ';' after this "&#" there is none after any later one either, so
                // leaving the loop here skips nothing that could be decoded; the "&#" text stays
                // in the output.
                if (startPos >= 0)
                {
                    // Both branches below either overwrite this or throw; "&#x;" leaves an empty
                    // hex string, and Int32.Parse throws on it.
                    int charCode = 0;
                    // Takes the text between "&#" and ";". For "&#x41;" this is "x41", which is
                    // read as hex 0x41 = 65, the character 'A'.
                    string charCodeStr = content.Substring(endPos + 2, startPos - endPos - 2);
                    // after '&#' we can find 'x' indicating hexdecimal representation
                    if (charCodeStr.StartsWith("x") || charCodeStr.StartsWith("X"))
                        charCode = Int32.Parse(charCodeStr.Substring(1), System.Globalization.NumberStyles.AllowHexSpecifier);
                    else
                        charCode = Convert.ToInt32(charCodeStr);
                    // Printable ASCII is emitted as is, except 60 '<' and 62 '>'. Those two, and
                    // every other code, go through the lookup table, which drops the reference for
                    // codes up to 159 that it does not list.
                    if (charCode >= 32 && charCode <= 126 && charCode != 60 && charCode != 62)
                        conv = new string((char) charCode, 1);
                    else
                        conv = ParserUtil.GetCharacterFromNumber(charCode);

                    // Removes the whole reference including '&#' and ';', e.g. 6 characters for
                    // "&#233;", and inserts the replacement at the same position.
                    content = content.Remove(endPos, startPos - endPos + 1);
                    // An empty replacement from the lookup just deletes the reference, e.g.
                    // "a&#10;b" becomes "ab".
                    content = content.Insert(endPos, conv);
                }
                else
                    break;
            }

            // One more pass for any "&amp;" produced by decoding numeric references above.
            content = content.Replace("&amp;", "&");
            content = content.Replace('\x92', '´');
            // From here on, plain Replace calls run in the order written, so a call can decode
            // text produced by an earlier one: "&#38;amp;quot;" leaves "&amp;quot;" after the
            // numeric pass, then "&quot;", then a quote mark here.
            content = content.Replace("&quot;", "\"");
            // Decoded after the numeric pass, so "&amp;lt;" ends up as a literal '<'.
            content = content.Replace("&lt;", "<");
            content = content.Replace("&gt;", ">");
            content = content.Replace("&apos;", "'");

            content = content.Replace("&nbsp;", " ");
            content = content.Replace("&lsquo;", "‘");
            content = content.Replace("&rsquo;", "’");
            content = content.Replace("&ldquo;", "“");
            content = content.Replace("&rdquo;", "”");
            content = content.Replace("&laquo;", "«");
            content = content.Replace("&raquo;", "»");
            content = content.Replace("&trade;", "™");
            content = content.Replace("&reg;", "®");
            content = content.Replace("&copy;", "©");
            content = content.Replace("&ndash;", "–");
            content = content.Replace("&mdash;", "—");
            content = content.Replace("&prime;", "´");
            content = content.Replace("&Prime;", "״");
            content = content.Replace("&pi;", "π");
            content = content.Replace("&pound;", "£");
            content = content.Replace("&yen;", "¥");
            content = content.Replace("&cent;", "¢");
            content = content.Replace("&hellip;", "…");
            // Only the names listed here are decoded; any other named entity, such as "&szlig;",
            // passes through unchanged.
            content = content.Replace("&eacute;", "é");
            content = content.Replace("&bull;", "•");
            content = content.Replace("&Atilde;", "Ã");
            content = content.Replace("&atilde;", "ã");
            content = content.Replace("&Auml;", "Ä");
            content = content.Replace("&auml;", "ä");
            content = content.Replace("&Ntilde;", "Ñ");
            content = content.Replace("&ntilde;", "ñ");
            content = content.Replace("&Ograve;", "Ò");
            content = content.Replace("&ograve;", "ò");
            content = content.Replace("&Oacute;", "Ó");
            content = content.Replace("&oacute;", "ó");
            content = content.Replace("&Otilde;", "Õ");
            content = content.Replace("&otilde;", "õ");
            content = content.Replace("&Ouml;", "Ö");
            content = content.Replace("&ouml;", "ö");
            content = content.Replace("&middot;", "·");
            content = content.Replace("&euro;", "€");
            content = content.Replace("&Agrave;", "À");
            content = content.Replace("&agrave;", "à");
            content = content.Replace("&Aacute;", "Á");
            content = content.Replace("&aacute;", "á");
            content = content.Replace("&Acirc;", "Â");
            content = content.Replace("&acirc;", "â");
            content = content.Replace("&Ccedil;", "Ç");
            content = content.Replace("&ccedil;", "ç");
            content = content.Replace("&Egrave;", "È");
            content = content.Replace("&egrave;", "è");
            content = content.Replace("&Eacute;", "É");
            content = content.Replace("&eacute;", "é");
            content = content.Replace("&Ecirc;", "Ê");
            content = content.Replace("&ecirc;", "ê");
            content = content.Replace("&Euml;", "Ë");
            content = content.Replace("&euml;", "ë");
            content = content.Replace("&Igrave;", "Ì");
            content = content.Replace("&igrave;", "ì");
            content = content.Replace("&Iacute;", "Í");
            content = content.Replace("&iacute;", "í");
            content = content.Replace("&Icirc;", "Î");
            content = content.Replace("&icirc;", "î");
            content = content.Replace("&Iuml;", "Ï");
            content = content.Replace("&iuml;", "ï");
            content = content.Replace("&micro;", "µ");
            content = content.Replace("&Ocirc;", "Ô");
            content = content.Replace("&ocirc;", "ô");
            content = content.Replace("&Ugrave;", "Ù");
            content = content.Replace("&ugrave;", "ù");
            content = content.Replace("&Uacute;", "Ú");
            content = content.Replace("&uacute;", "ú");
            content = content.Replace("&Ucirc;", "Û");
            content = content.Replace("&ucirc;", "û");
            content = content.Replace("&Uuml;", "Ü");
            content = content.Replace("&uuml;", "ü");
            content = content.Replace("&yuml;", "ÿ");
            content = content.Replace("&iquest;", "¿");
            content = content.Replace("&iexcl;", "¡");
            // The soft hyphen is kept as the U+00AD character rather than removed.
            content = content.Replace("&shy;", "\u00AD");

            // The result is a single line; tags and other markup are not stripped, only character
            // references are replaced.
            return content;
        }

        /// <summary>
        /// Maps a numeric character reference to a string. Codes not listed are their own character
        /// above 159 (past the windows-1252 range); below, an empty string, so the caller drops the
        /// reference.
        /// </summary>
        private static string GetCharacterFromNumber(int no)
        {
            // Only 147 to 151 of the 128–159 block have cases, so the rest of that block, e.g.
            // "&#128;", returns the empty string and is dropped. Codes 0–31, 60, 62 and 127 also
            // reach this method and end up empty.
            switch (no)
            {
                // windows-1252 characters
                case 147: return "“";
                case 148: return "”";
                case 149: return "•";
                case 150: return "—";
                case 151: return "—";
                // 160 maps to an ordinary space, the same result DecodeCharSet gives for "&nbsp;".
                case 160: return " ";
                case 161: return "¡";
                case 162: return "¢";
                case 163: return "£";
                case 164: return "¤";
                case 165: return "¥";
                case 166: return "|";
                case 167: return "§";
                case 168: return "¨";
                case 169: return "©";
                case 170: return "ª";
                case 171: return "«";
                case 174: return "®";
                case 175: return "¯";
                case 176: return "°";
                case 177: return "±";
                case 178: return "²";
                case 179: return "³";
                case 180: return "´";
                case 181: return "µ";
                case 182: return "¶";
                case 183: return "·";
                case 184: return "¸";
                case 185: return "¹";
                case 186: return "º";
                case 187: return "»";
                case 188: return "¼";
                case 189: return "½";
                case 190: return "¾";
                case 191: return "¿";
                case 192: return "À";
                case 193: return "Á";
                case 194: return "Â";
                case 195: return "Ã";
                case 196: return "Ä";
                case 197: return "Å";
                case 198: return "Æ";
                case 199: return "Ç";
                case 200: return "È";
                case 201: return "É";
                case 202: return "Ê";
                case 203: return "Ë";
                case 204: return "Ì";
                case 205: return "Í";
                case 206: return "Î";
                case 207: return "Ï";
                // Codes 172, 173, 208, 222, 240 and 254 have no case, but since they exceed 159
                // the default branch still returns their own character.
                case 209: return "Ñ";
                case 210: return "Ò";
                case 211: return "Ó";
                case 212: return "Ô";
                case 213: return "Õ";
                case 214: return "Ö";
                case 215: return "×";
                case 216: return "Ø";
                case 217: return "Ù";
                case 218: return "Ú";
                case 219: return "Û";
                case 220: return "Ü";
                case 221: return "Ý";
                case 223: return "ß";
                case 224: return "à";
                case 225: return "á";
                case 226: return "â";
                case 227: return "ã";
                case 228: return "ä";
                case 229: return "å";
                case 230: return "æ";
                case 231: return "ç";
                case 232: return "è";
                case 233: return "é";
                case 234: return "ê";
                case 235: return "ë";
                case 236: return "ì";
                case 237: return "í";
                case 238: return "î";
                case 239: return "ï";
                case 241: return "ñ";
                case 242: return "ò";
                case 243: return "ó";
                case 244: return "ô";
                case 245: return "õ";
                case 246: return "ö";
                case 247: return "÷";
                case 248: return "ø";
                case 249: return "ù";
                case 250: return "ú";
                case 251: return "û";
                case 252: return "ü";
                case 253: return "ý";
                case 255: return "ÿ";
                // "useless" characters (html)
                case 8216: return "‘";
                case 8217: return "’";
                case 8218: return ",";
                case 8220: return "“";
                case 8221: return "”";
                case 8226: return "•";
                case 8230: return "…";
                case 8240: return "‰";
                case 8364: return "€";
                case 8482: return "™";
                // Codes above 159 without a case become their Unicode character, e.g. 1046 gives
                // U+0416 and 128512 gives a surrogate pair. Char.ConvertFromUtf32 throws for
                // 55296–57343 and above 1114111, and that exception leaves DecodeCharSet with no
                // result. Negative codes, which Convert.ToInt32 accepts from "-5", return the
                // empty string.
                default: return no > 159 ? Char.ConvertFromUtf32(no) : String.Empty;
            }
        }
    }
}
