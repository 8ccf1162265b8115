/*
 * Loads section header bitmaps from PNG files in a SectionData folder next to the executing
 * assembly. Each file is named by a section code plus a suffix: FP, SM or none. When that file
 * does not exist, a bundled image from Medias is used instead. Linguistic headers choose a French
 * or an English variant from the current culture.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Gets the pre-configured section header images
	/// </summary>
	public static class HeaderImages
	{
		private static string mPreconfFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + @"\SectionData\";

		static public Bitmap GetFrontpageHeader(string preconfSectionCode)
		{
			string path = mPreconfFolderPath + preconfSectionCode + "FP.png";
			if (File.Exists(path))
				return new Bitmap(path);
			return GetLinguisticHeader("geneFP");
		}

		static public Bitmap GetHeader(string preconfSectionCode)
		{
			string path = mPreconfFolderPath + preconfSectionCode + ".png";
			if (File.Exists(path))
				return new Bitmap(path);
			return Medias.GetBitmap("gene.png");
		}

		static public Bitmap GetSmallHeader(string preconfSectionCode)
		{
			string path = mPreconfFolderPath + preconfSectionCode + "SM.png";
			if (File.Exists(path))
				return new Bitmap(path);
			return Medias.GetBitmap("geneSM.png");
		}

		static public Bitmap GetLinguisticHeader(string code)
		{
			string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			// Every language except French falls back to English, so the code "GUID" yields
			// GUIDfr.png or GUIDen.png.
			if (language != "fr")
				language = "en";
			string name = code + language + ".png";
			return Medias.GetBitmap(name);
		}

		static public string ListFilePath
		{
			get { return mPreconfFolderPath + "list.xml"; }
		}
	}
}
