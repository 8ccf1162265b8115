using System;
using System.Text;
using System.IO;
using System.Xml;

namespace RALVOVIA.Times.Engine
{
		public static class StreamUtil{
        private const string DocType = "!doctype";

        /// <summary>
        /// Copies until Read returns 0. dst is left positioned at its end.
        /// </summary>
        public static void CopyStream(Stream src, Stream dst) {
            byte[] buf = new byte[4096];
            for(;;) {
                int nBytes = src.Read(buf, 0, 4096);
                if(nBytes == 0) break;
                dst.Write(buf, 0, nBytes);
            }
        }        

		private const int Char_OpenAngle = 0x3c;
		private const int Char_CloseAngle = 0x3e;
		private const int Char_Exclamation = 0x21;
		private const int Char_Question = 0x3f;

		/// <summary>
		/// Buffers the whole stream in memory so it can be scanned for an encoding and a doctype
		/// and then rewound. encoding is filled in when null. Returns null on any failure.
		/// </summary>
		public static XmlReader GetXmlTextReader( Stream stream, ref Encoding encoding ){
            MemoryStream ms = new MemoryStream();
            try{
                CopyStream( stream, ms );
                ms.Position = 0;

				
				// No encoding came from response, let's see if we can extract it from text
                if( encoding == null ){
					encoding = GetEncoding( ms );
                }

				XmlParserContext context = new XmlParserContext( null, null, string.Empty, System.Xml.XmlSpace.Default, encoding );
				// Leaves the position just after the doctype fragment, or at 0 when there is none,
				// so the reader starts past it.
				SkipDocType( ms );

				// Reads news content as XML
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.IgnoreProcessingInstructions = true; // avoid ?xml, ?xsl, etc processing instructions
				settings.IgnoreWhitespace = true;
				settings.ValidationType = ValidationType.None; // dont validate news content
				settings.ConformanceLevel = ConformanceLevel.Auto; // allow casual news xml conventions, giving an option to XmlReader.
				settings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
				XmlReader reader = XmlReader.Create( new StreamReader( ms, encoding ), settings, context );
				return reader;
            }catch{
                if( ms != null )
                    ms.Close();
                return null;
            }
		}

		/// <summary>
		/// Scans only prolog fragments (&lt;?…&gt; and &lt;!…&gt;) for an encoding= declaration.
		/// Falls back to Options.DefaultEncoding.
		/// </summary>
		private static Encoding GetEncoding( MemoryStream stream )
		{
			stream.Position = 0;

			Encoding encoding = null;
			XmlParserContext context = new XmlParserContext( null, null, string.Empty, System.Xml.XmlSpace.Default, Encoding.UTF8 );
			do{
				string fragment = GetXmlFragment( stream );
				if( fragment == string.Empty )
					break;

				encoding = TryGettingEncoding( fragment );
			}while( encoding == null );

			if( encoding == null )
				encoding = Encoding.GetEncoding( Options.DefaultEncoding );
			
			return encoding;
		}

		/// <summary>
		/// Returns the text from a "&lt;" to its balancing "&gt;", e.g. "&lt;?xml
		/// version='1.0'?&gt;". Returns empty at end of stream or at the first ordinary element
		/// such as "&lt;rss&gt;". The scan therefore never goes past the prolog.
		/// </summary>
		static string GetXmlFragment( MemoryStream stream ){
			// Assume we are reading in xml mode and that assumption
			// is right.
			// Gets the next match of open tag to close tag.
			int balance = 0;
			bool fragment = false;
			StringBuilder sb = new StringBuilder();

			// Go to start
			ReadUntilChar( Char_OpenAngle, stream );

			while( true ){
				int ch = stream.ReadByte();
				if( ch == -1 )
					break;

				if( ch == Char_OpenAngle ){
					sb.Append( "<" );
					balance ++;
					fragment = true;
				}else if( ch == Char_CloseAngle ){
					sb.Append( ">" );
					balance --;
					if( balance == 0 )
						break;
				}else{
					if( fragment ){
						if( ch == Char_Question || ch == Char_Exclamation ){
							sb.Append( (char)ch );
							fragment = false;
						}else{
							// Go backwards so we capture the opening <
							// for this false fragment.
							stream.Seek( -2, SeekOrigin.Current );
							sb = new StringBuilder( string.Empty );
							break;
						}
					}else{
						sb.Append( (char)ch );
					}
				}
			}

			return sb.ToString();
		}

        private static void SkipDocType( MemoryStream stream ){
            stream.Position = 0;

			string fragment;
            do{
				fragment = GetXmlFragment( stream );
                if( fragment == string.Empty ){
                    stream.Position = 0;
                    return;
                }
            }while( fragment.ToLower().IndexOf( DocType ) == -1 );
        }

		/// <summary>
		/// Any ISO-8859 variant is replaced by Options.DefaultEncoding. An unknown name yields
		/// null, so scanning continues with the next fragment.
		/// </summary>
		private static Encoding TryGettingEncoding( string fragment ){
			if( fragment.ToLower().IndexOf( "encoding=" ) == -1 )
				return null;

			Encoding encoding = null;
			XmlParserContext context = new XmlParserContext( null, null, string.Empty, System.Xml.XmlSpace.Default, Encoding.UTF8 );
			try{
				using( XmlTextReader readerContent = new XmlTextReader( fragment, XmlNodeType.Element, context ) ){
					if( readerContent.Read() ){
						if( readerContent.GetAttribute( "encoding" ) != null ){
							try{
								string enc = readerContent.GetAttribute( "encoding" );
								if( enc.ToLower().IndexOf( "iso-8859" ) == -1 ){
									encoding = Encoding.GetEncoding( enc );
								}else{
									encoding = Encoding.GetEncoding( Options.DefaultEncoding );
								}
							}catch{ ;}
						}
					}
				}
	
				return encoding;
			}catch{
				return null;
			}
		}

		/// <summary>
		/// Leaves the stream positioned on the found character, or at the end when it is absent.
		/// </summary>
		private static void ReadUntilChar( int character, MemoryStream stream ){
			int ch = 0;
			do{
				ch = stream.ReadByte();
				if( ch == -1 )
					return;
			}while( ch != character ); // Break this loop if ch == character, which means we got the < for start tag

			// Move to previous position so we can begin parsing from start tag
			stream.Seek( -1, SeekOrigin.Current );
		}
	}
}
