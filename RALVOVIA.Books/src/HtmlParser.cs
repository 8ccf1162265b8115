/*
 * Splits an HTML string into display words and exposes, for each word, the formatting in force
 * when it was returned: paragraph start, bold, italic, link target and preceding whitespace. Parse
 * is a lazy iterator: tags are consumed silently to update that state, while each text token, and
 * a bullet for a plain <li>, is yielded. Callers must read the properties right after each yielded
 * value, before asking for the next one. Each tag sets or clears a flag directly instead of
 * tracking nesting, and tags not listed are ignored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace RALVOVIA.Books
{
    public class HtmlParser
    {
        private string mHtml = "";
        private int mIndex;
        /// <summary>
        /// True when a paragraph-breaking tag has been seen since the last yielded item; it starts
        /// true so the first word begins a paragraph.
        /// </summary>
        private bool mInterParagraph;
        private bool mInLink;
        private string mLinkHref = "";
        private bool mBold;
        private bool mItalic;
        /// <summary>
        /// Set when ParseToken skips whitespace and cleared after each plain word is yielded.
        /// </summary>
        private bool mSpaceBeforeWord;
        
        public HtmlParser(string html)
        {
            mHtml = html;
            mInterParagraph = true;
        }

        public bool ParagraphStart { get { return mInterParagraph; } }
        public bool Bold { get { return mBold; } }
        public bool Italic { get { return mItalic; } }
        public bool InLink { get { return mInLink; } }
        public bool SpaceBeforeWord { get { return mSpaceBeforeWord; } }
        public string LinkHref { get { return mLinkHref; } }

        public IEnumerable<String> Parse()
        {
            mIndex = 0;
            // Matters only before the first yield: it forces ParagraphStart true for the first
            // item, and after that only breaking tags set it.
            bool wasInParagraph = false;
            while (true)
            {
                string word = ParseToken();
                if (word == "")
                    yield break;

                // End tags are tested first because they also start with '<'.
                if (word.StartsWith("</"))
                {
                    ParseHtmlEndTag(word);
                    continue;
                }

                if (word.StartsWith("<"))
                {
                    ParseHtmlTag(word);
                    // ParseHtmlTag has already set the paragraph flag for any li tag, but only the
                    // exact token '<li>' yields a bullet; the flag is cleared after the bullet so
                    // the item's text continues the same paragraph.
                    if (word.ToLower() == "<li>")
                    {
                        if (!wasInParagraph)
                            mInterParagraph = true;
                        yield return "•";
                        wasInParagraph = true;
                        mInterParagraph = false;
                    }
                    continue;
                }

                if (!wasInParagraph)
                    mInterParagraph = true;
                yield return word;
                wasInParagraph = true;
                mInterParagraph = false;
                mSpaceBeforeWord = false;
            }
        }

        /// <summary>
        /// Skips whitespace, then returns either a tag or a word. A tag runs from '&lt;' to the
        /// next '&gt;' inclusive, but stops before a second '&lt;' so an unclosed tag does not
        /// swallow the next one. A word runs up to whitespace or '&lt;', so 'foo&lt;b&gt;' yields
        /// 'foo' and then '&lt;b&gt;'. At the end of input it returns the empty string, which ends
        /// Parse.
        /// </summary>
        private string ParseToken()
        {
            while( mIndex < mHtml.Length && char.IsWhiteSpace(mHtml, mIndex) )
            {
                mSpaceBeforeWord = true;
                mIndex++;
            }
            if (mIndex >= mHtml.Length)
                return "";
            int start = mIndex;
            if (mHtml[mIndex] == '<')
            {
                mIndex++;
                while (mIndex < mHtml.Length && mHtml[mIndex] != '>' && mHtml[mIndex] != '<')
                    mIndex++;
                if (mIndex < mHtml.Length && mHtml[mIndex] == '>')
                    mIndex++;
            }
            else
            {
                mIndex++;
                while (mIndex < mHtml.Length && !Char.IsWhiteSpace(mHtml, mIndex) && mHtml[mIndex] != '<')
                    mIndex++;
            }
            return mHtml.Substring(start, mIndex - start);
        }

        /// <summary>
        /// The tag name is the lowercased text between '&lt;' and the first space, '/' or '&gt;',
        /// e.g. '&lt;A HREF=x&gt;' gives 'a' and '&lt;br/&gt;' gives 'br'; a token without any of
        /// those, such as an unterminated '&lt;b', is ignored.
        /// </summary>
        private void ParseHtmlTag(string token)
        {
            int wordIndex = token.IndexOfAny(new char[] { ' ', '/', '>' }, 1);
            if (wordIndex == -1)
                return;
            string tag = token.ToLower().Substring(1, wordIndex - 1);
            switch (tag)
            {
                case "br":
                case "p":
                case "tr":
                case "ul":
                case "li":
                    mInterParagraph = true;
                    break;

                case "img":
                    ParseImage(token);
                    break;

                case "b":
                case "strong":
                    // A self-closing '<b/>' turns bold off rather than on; the same holds for
                    // italic below.
                    mBold = !token.EndsWith("/>");
                    break;

                // Headings turn bold on and start a paragraph, and their end tags clear both.
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                    mBold = true;
                    mInterParagraph = true;
                    break;
                    
                case "i":
                case "em":
                    mItalic = !token.EndsWith("/>");
                    break;

                case "a":
                    ParseLink(token);
                    break;

                case "div":
                    {
                        mInterParagraph = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Matches the whole lowercased token, so an end tag with inner whitespace such as '&lt;/b
        /// &gt;' is not recognised. End tags reset their flag outright, so with nested '&lt;b&gt;'
        /// tags the first '&lt;/b&gt;' ends bold.
        /// </summary>
        private void ParseHtmlEndTag(string token)
        {
            switch (token.ToLower())
            {
                case "</b>":
                case "</strong>":
                    mBold = false;
                    break;

                case "</i>":
                case "</em>":
                    mItalic = false;
                    break;

                case "</a>":
                    mInLink = false;
                    mLinkHref = "";
                    break;

                case "</p>":
                case "</tr>":
                case "</ul>":
                case "</li>":
                    mInterParagraph = true;
                    break;

                case "</h1>":
                case "</h2>":
                case "</h3>":
                case "</h4>":
                case "</h5>":
                    mBold = false;
                    mInterParagraph = true;
                    break;
            }
        }

        /// <summary>
        /// Any a tag marks the following words as a link, even when no href is found, in which case
        /// LinkHref stays empty. With a double-quoted value the text between the quotes is taken,
        /// e.g. '&lt;a href="x.html"&gt;' gives x.html; otherwise the value runs from after '=' to
        /// the next '&gt;' or space, so single quotes stay part of the value.
        /// </summary>
        private void ParseLink(string token)
        {
            mInLink = true;
            mLinkHref = "";
            int index = token.ToLower().IndexOf("href");
            if (index == -1)
                return;
            index = token.IndexOf('=', index + 4);
            if (index == -1)
                return;
            int nextIndex = token.IndexOf('"', index);
            if (nextIndex == -1)
            {
                index++;
                nextIndex = token.IndexOfAny(new char[] { '>', ' ' }, index);
                if (nextIndex == -1)
                    return;
                mLinkHref = token.Substring(index, nextIndex - index);
                return;
            }
            int lastIndex = token.IndexOf('"', nextIndex + 1);
            if (lastIndex == -1)
                return;
            mLinkHref = token.Substring(nextIndex + 1, lastIndex - nextIndex - 1);
        }

        private void ParseImage(string token)
        {
        }
    }
}
