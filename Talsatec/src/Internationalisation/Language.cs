/*
 * Maps between Windows language identifiers, locale names and language codes using one fixed
 * static table. The constructor is private, so every instance lives in that table and lookups
 * return shared objects that can be compared by reference. FromLocale matches the locale name.
 * FromLCID matches the numeric identifier and falls back to the primary language. FromLanguageCode
 * tries the exact code, then the first two letters. Each named static property returns a fixed
 * array index, so the table's order is part of the class's contract.
 */
using System;
using System.Linq;
using System.Resources;

namespace Talsatec.Internationalisation
{
	/// <summary>
	/// Defines a language
	/// </summary>
	public sealed class Language
	{
		/// <summary>
		/// Order matters. The static properties read fixed positions 0 to 114, and every lookup
		/// returns the first match. Where entries share a code ("no", "sr", "es"), the earlier
		/// entry wins, and the later one is reachable only by LCID, locale name or its property.
		/// </summary>
		private static Language[] 
			mLanguages = new Language[] {	
											// Afrikaans
											new Language("Afrikaans", 0x0436, "af"),

											// Albanian
											new Language("Albanian", 0x041C, "sq"),

											// Arabic
											new Language("Arabic_Saudi_Arabia", 0x0401, "ar-sa"),
											new Language("Arabic_Iraq", 0x0801, "ar-iq"),
											new Language("Arabic_Egypt", 0x0C01, "ar-eg"),
											new Language("Arabic_Libya", 0x1001, "ar-ly"),
											new Language("Arabic_Algeria", 0x1401, "ar-dz"),
											new Language("Arabic_Morocco", 0x1801, "ar-ma"),
											new Language("Arabic_Tunisia", 0x1C01, "ar-tn"),
											new Language("Arabic_Oman", 0x2001, "ar-om"),
											new Language("Arabic_Yemen", 0x2401, "ar-ye"),
											new Language("Arabic_Syria", 0x2801, "ar-sy"),
											new Language("Arabic_Jordan", 0x2C01, "ar-jo"),
											new Language("Arabic_Lebanon", 0x3001, "ar-lb"),
											new Language("Arabic_Kuwait", 0x3401, "ar-kw"),
											new Language("Arabic_UAE", 0x3801, "ar-ae"),
											new Language("Arabic_Bahrain", 0x3C01, "ar-bh"),
											new Language("Arabic_Qatar", 0x4001, "ar-qa"),

											// Armenian
											new Language("Armenian", 0x042B, "hy"),

											// Basque
											new Language("Basque", 0x042D, "eu"),

											// Belarusian
											new Language("Belarusian", 0x0423, "be"),

											// Bulgarian
											new Language("Bulgarian", 0x0402, "bg"),

											// Catalan
											new Language("Catalan", 0x0403, "ca"),

											// Chinese
											new Language("Chinese_Taiwan", 0x0404, "zh-tw"),
											new Language("Chinese_PRC", 0x0804, "zh-cn"),
											new Language("Chinese_Hong_Kong", 0x0C04, "zh-hk"),
											new Language("Chinese_Singapore", 0x1004, "zh-sg"),

											// Croatian
											new Language("Croatian", 0x041A, "hr"),

											// Czech
											new Language("Czech", 0x0405, "cs"),

											// Danish
											new Language("Danish", 0x0406, "da"),

											// Dutch
											new Language("Dutch_Standard", 0x0413, "nl"),
											new Language("Dutch_Belgian", 0x0813, "nl-be"),

											// English
											new Language("English_United_States", 0x0409, "en-us"),
											new Language("English_United_Kingdom", 0x0809, "en-gb"),
											new Language("English_Australian", 0x0C09, "en-au"),
											new Language("English_Canadian", 0x1009, "en-ca"),
											new Language("English_New_Zealand", 0x1409, "en-nz"),
											new Language("English_Ireland", 0x1809, "en-ie"),
											new Language("English_South_Africa", 0x1C09, "en-za"),
											new Language("English_Jamaica", 0x2009, "en-jm"),
											new Language("English_Caribbean", 0x2409, "en"),
											new Language("English_Belize", 0x2809, "en-bz"),
											new Language("English_Trinidad", 0x2C09, "en-tt"),
											new Language("English_Indian", 0x4009, "en-in"),

											// Estonian
											new Language("Estonian", 0x0425, "et"),

											// Faeroese
											new Language("Faeroese", 0x0438, "fo"),

											// Farsi
											new Language("Farsi", 0x0429, "fa"),

											// Finnish
											new Language("Finnish", 0x040B, "fi"),

											// French
											new Language("French_Standard", 0x040C, "fr"),
											new Language("French_Belgian", 0x080C, "fr-be"),
											new Language("French_Canadian", 0x0C0C, "fr-ca"),
											new Language("French_Swiss", 0x100C, "fr-ch"),
											new Language("French_Luxembourg", 0x140C, "fr-lu"),

											// German
											new Language("German_Standard", 0x0407, "de"),
											new Language("German_Swiss", 0x0807, "de-ch"),
											new Language("German_Austrian", 0x0C07, "de-at"),
											new Language("German_Luxembourg", 0x1007, "de-lu"),
											new Language("German_Liechtenstein", 0x1407, "de-li"),

											// Greek
											new Language("Greek", 0x0408, "el"),

											// Hebrew
											new Language("Hebrew", 0x040D, "he"),

											// Hindi
											new Language("Hindi", 0x0439, "hi"),

											// Hungarian
											new Language("Hungarian", 0x040E, "hu"),

											// Icelandic
											new Language("Icelandic", 0x040F, "is"),

											// Indonesian
											new Language("Indonesian", 0x0421, "id"),

											// Italian
											new Language("Italian_Standard", 0x0410, "it"),
											new Language("Italian_Swiss", 0x0810, "it-ch"),

											// Japanese
											new Language("Japanese", 0x0411, "ja"),

											// Korean
											new Language("Korean", 0x0412, "ko"),

											// Latvian
											new Language("Latvian", 0x0426, "lv"),
			
											// Lithuanian
											new Language("Lithuanian", 0x0427, "lt"),

											// Macedonian
											new Language("Macedonian", 0x042F, "mk"),

											// Malay
											new Language("Malay_Malaysia", 0x043E, "ms"),

											// Maltese
											new Language("Maltese", 0x043A, "mt"),

											// Norwegian
											new Language("Norwegian_Bokmal", 0x0414, "no"),
											new Language("Norwegian_Nynorsk", 0x0814, "no"),

											// Polish
											new Language("Polish", 0x0415, "pl"),

											// Portuguese
											new Language("Portuguese_Brazilian", 0x0416, "pt-br"),
											new Language("Portuguese_Standard", 0x0816, "pt"),

											// Romanian
											new Language("Romanian", 0x0418, "ro"),

											// Russian
											new Language("Russian", 0x0419, "ru"),

											// Serbo-Croatian
											new Language("Serbian_Latin", 0x081A, "sr"),
											new Language("Serbian_Cyrillic", 0x0C1A, "sr"),

											// Slovak
											new Language("Slovak", 0x41B, "sk"),

											// Slovenian
											new Language("Slovenian", 0x424, "sl"),

											// Spanish
											new Language("Spanish_Modern_Sort", 0x0C0A, "es"),
											new Language("Spanish_Traditional_Sort", 0x040A, "es"),
											new Language("Spanish_Mexican", 0x080A, "es-mx"),
											new Language("Spanish_Guatemala", 0x100A, "es-gt"),
											new Language("Spanish_Costa_Rica", 0x140A, "es-cr"),
											new Language("Spanish_Panama", 0x180A, "es-pa"),
											new Language("Spanish_Dominican_Republic", 0x1C0A, "es-do"),
											new Language("Spanish_Venezuela", 0x200A, "es-ve"),
											new Language("Spanish_Colombia", 0x240A, "es-co"),
											new Language("Spanish_Peru", 0x280A, "es-pe"),
											new Language("Spanish_Argentina", 0x2C0A, "es-ar"),
											new Language("Spanish_Ecuador", 0x300A, "es-ec"),
											new Language("Spanish_Chile", 0x340A, "es-cl"),
											new Language("Spanish_Uruguay", 0x380A, "es-uy"),
											new Language("Spanish_Paraguay", 0x3C0A, "es-py"),
											new Language("Spanish_Bolivia", 0x400A, "es-bo"),
											new Language("Spanish_El_Salvador", 0x440A, "es-sv"),
											new Language("Spanish_Honduras", 0x480A, "es-hn"),
											new Language("Spanish_Nicaragua", 0x4C0A, "es-ni"),
											new Language("Spanish_Puerto_Rico", 0x500A, "es-pr"),

											// Swedish
											new Language("Swedish", 0x041D, "sv"),
											new Language("Swedish_Finland", 0x81D, "sv-fi"),

											// Thai
											new Language("Thai", 0x041E, "th"),

											// Tswana
											new Language("Tswana", 0x0432, "tn"),

											// Turkish
											new Language("Turkish", 0x041F, "tr"),

											// Ukranian
											new Language("Ukrainian", 0x0422, "uk"),

											// Urdu
											new Language("Urdu", 0x0420, "ur"),

											// Vietnamese
											new Language("Vietnamese", 0x042A, "vi"),

											// Xhosa
											new Language("Xhosa", 0x0434, "xh"),

											// Zulu
											new Language("Zulu", 0x0435, "zu"),

											// Special languages
											new Language("Test_Language", 0xFFFF, "xx")};

		#region Language Properties
		 
		/// <summary>
		/// The locale of the language
		/// </summary>
		public string Locale
		{
			get
			{
				return mLocale;
			}
		}
		/// <summary>
		/// Holds names such as "English_United_States" rather than culture names like "en-US";
		/// FromLocale compares against this text.
		/// </summary>
		private string mLocale = "";

		/// <summary>
		/// The decimal LCID of the language
		/// </summary>
		public int LCID
		{
			get
			{
				return mLCID;
			}
		}
		/// <summary>
		/// Stored as a plain int. The table writes it in hex, so 0x0C09 is held as 3081.
		/// </summary>
		private int mLCID = 0;

		/// <summary>
		/// The hexadecimal representation of the LCID
		/// </summary>
		public string LCIDHex
		{
			get
			{
				// Pads to four uppercase hex digits: 0x41B becomes "041B" and 0xFFFF becomes
				// "FFFF".
				return mLCID.ToString("X4");
			}
		}

		/// <summary>
		/// The two letter language code
		/// </summary>
		public string LanguageCode
		{
			get
			{
				return mLanguageCode;
			}
		}
		/// <summary>
		/// Not always two letters: regional entries carry a suffix, as in "en-us", and
		/// FromLanguageCode compares that whole string first.
		/// </summary>
		private string mLanguageCode = "";

		#endregion
		#region Construction and Destruction

		/// <summary>
		/// Creates a language from its locale, LCID and language code
		/// </summary>
		private Language(string locale, int lcid, string languageCode)
		{
			// Called only from the static table initialiser; nothing here checks for duplicate
			// LCIDs or codes.
			mLocale = locale;
			mLCID = lcid;
			mLanguageCode = languageCode;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Returns the language object which has the specified locale string. The lookup
		/// is case insensitave
		/// </summary>
		public static Language FromLocale(string locale)
		{
			// Linear scan in table order, with both sides upper-cased, so "english_united_states"
			// finds English_United_States. A null locale throws from ToUpper before any
			// comparison. Unknown names give null.
			foreach(Language l in mLanguages)
			{
				if(l.Locale.ToUpper() == locale.ToUpper())
				{
					return l;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns a Language object with the specified LCID. If no match is found for the 
		/// full 16 bit LCID then fallback to the base language only (bits 0-9). The LCID's
		/// sub-language (bits 10-15) may depend on the keyboard layout the user has selected.
		/// e.g.	UK users may select US English keyboard layout, setting their LCID's sub-
		///			language to English (United States)).
		/// </summary>
		/// <param name="lcid">The LCID to resolve</param>
		public static Language FromLCID(int lcid)
		{
			// Always allows one fallback step, so callers get the primary language when the exact
			// sublanguage is absent.
			return FromLCID(lcid, true);
		}

		/// <summary>
		/// allows caller to decide whether we fallback to base language only. We always want fallback
		/// except when we created a wrong lcid ourselves. Avoids infinite loops. 
		/// </summary>
		public static Language FromLCID(int lcid, bool allowFallback)
		{
			// Tries an exact match first. On a miss with fallback allowed, it keeps only the low
			// eight bits, ORs in 0x0400 and searches once more with fallback off, so recursion
			// stops after one level. Example: 0x4809 is absent; 0x4809 & 0xFF = 0x09, and 0x09 |
			// 0x0400 = 0x0409, which gives English_United_States.
			foreach(Language l in mLanguages)
			{
				if(l.LCID == lcid)
				{
					return l;
				}
			}

			// we couldn't find the lcid and we don't want to fallback, return
			if(!allowFallback)
			{
				// Reached on the second pass or when the caller turned fallback off. Example:
				// 0x12FF falls back to 0x04FF, which is also absent, so the result is null.
				return null;
			}

			// create a lcid for our base language
			lcid = ((lcid & 0xFF) | 0x0400);

			// try to find with base language
			return FromLCID(lcid, false);
		}
		#endregion

		#region FromLanguageCode
		public static Language FromLanguageCode(string code)
		{
			// A null code throws here on Length. Codes shorter than two characters, including "",
			// return null because the passes below take a two-character prefix.
			if(code.Length < 2)
				return null;

			// do full code first.
			foreach(Language l in mLanguages)
			{
				// First pass compares the full code, so "en-gb" finds English_United_Kingdom and
				// "en" alone finds English_Caribbean, the only entry whose whole code is "en".
				if(l.LanguageCode.ToUpper() == code.ToUpper())
				{
					return l;
				}
			}

			// attempt partial code.
			foreach(Language l in mLanguages)
			{
				// Second pass compares the input's first two letters against whole codes. An
				// unlisted "de-xx" therefore lands on German_Standard ("de"), and "en-xx" lands on
				// English_Caribbean.
				if(l.LanguageCode.ToUpper() == code.Substring(0,2).ToUpper())
				{
					return l;
				}
			}

			
			// just a 2 letter code.
			foreach(Language l in mLanguages)
			{
				// Third pass compares two-letter prefixes on both sides, for languages with no
				// plain two-letter entry. "zh-mo" reaches Chinese_Taiwan, the first Chinese entry
				// in table order.
				if(l.LanguageCode.Substring(0,2).ToUpper() == code.Substring(0,2).ToUpper())
				{
					return l;
				}
			}


			// Reached when even the two-letter prefix matches nothing, for example "ga-ie".
			return null;
		}

		#endregion

		#region Language Instance Properties

		/// <summary>
		/// Afrikaans
		/// </summary>
		public static Language Afrikaans
		{
			get
			{
				// Position 0 of the table. Inserting or removing an entry shifts what this and
				// every later property returns.
				return mLanguages[0];
			}
		}

		/// <summary>
		/// Albanian
		/// </summary>
		public static Language Albanian
		{
			get
			{
				return mLanguages[1];
			}
		}

		/// <summary>
		/// Arabic (Saudi Arabia)
		/// </summary>
		public static Language Arabic_SaudiArabia
		{
			get
			{
				// LCID 0x0401. An absent Arabic sublanguage such as 0x4401 falls back here,
				// because 0x4401 & 0xFF = 0x01 and 0x01 | 0x0400 = 0x0401.
				return mLanguages[2];
			}
		}

		/// <summary>
		/// Arabic (Iraq)
		/// </summary>
		public static Language Arabic_Iraq
		{
			get
			{
				return mLanguages[3];
			}
		}

		/// <summary>
		/// Arabic (Egypt)
		/// </summary>
		public static Language Arabic_Egypt
		{
			get
			{
				return mLanguages[4];
			}
		}

		/// <summary>
		/// Arabic (Libya)
		/// </summary>
		public static Language Arabic_Libya
		{
			get
			{
				return mLanguages[5];
			}
		}

		/// <summary>
		/// Arabic (Algeria)
		/// </summary>
		public static Language Arabic_Algeria
		{
			get
			{
				return mLanguages[6];
			}
		}

		/// <summary>
		/// Arabic (Morocco)
		/// </summary>
		public static Language Arabic_Morocco
		{
			get
			{
				return mLanguages[7];
			}
		}

		/// <summary>
		/// Arabic (Tunisia)
		/// </summary>
		public static Language Arabic_Tunisia
		{
			get
			{
				return mLanguages[8];
			}
		}

		/// <summary>
		/// Arabic (Oman)
		/// </summary>
		public static Language Arabic_Oman
		{
			get
			{
				return mLanguages[9];
			}
		}

		/// <summary>
		/// Arabic (Yemen)
		/// </summary>
		public static Language Arabic_Yemen
		{
			get
			{
				return mLanguages[10];
			}
		}

		/// <summary>
		/// Arabic (Syria)
		/// </summary>
		public static Language Arabic_Syria
		{
			get
			{
				return mLanguages[11];
			}
		}
		
		/// <summary>
		/// Arabic (Jordan)
		/// </summary>
		public static Language Arabic_Jordan
		{
			get
			{
				return mLanguages[12];
			}
		}

		/// <summary>
		/// Arabic (Lebanon)
		/// </summary>
		public static Language Arabic_Lebanon
		{
			get
			{
				return mLanguages[13];
			}
		}

		/// <summary>
		/// Arabic (Kuwait)
		/// </summary>
		public static Language Arabic_Kuwait
		{
			get
			{
				return mLanguages[14];
			}
		}

		/// <summary>
		/// Arabic (UAE)
		/// </summary>
		public static Language Arabic_UAE
		{
			get
			{
				return mLanguages[15];
			}
		}

		/// <summary>
		/// Arabic (Bahrain)
		/// </summary>
		public static Language Arabic_Bahrain
		{
			get
			{
				return mLanguages[16];
			}
		}

		/// <summary>
		/// Arabic (Qatar)
		/// </summary>
		public static Language Arabic_Qatar
		{
			get
			{
				// Last of the sixteen Arabic entries at positions 2 to 17. FromLanguageCode("ar")
				// reaches only the first of them, Arabic_Saudi_Arabia, through the prefix pass.
				return mLanguages[17];
			}
		}

		/// <summary>
		/// Armenian
		/// </summary>
		public static Language Armenian
		{
			get
			{
				return mLanguages[18];
			}
		}

		/// <summary>
		/// Basque
		/// </summary>
		public static Language Basque
		{
			get
			{
				return mLanguages[19];
			}
		}

		/// <summary>
		/// Beluarusian
		/// </summary>
		public static Language Belarusian
		{
			get
			{
				return mLanguages[20];
			}
		}

		/// <summary>
		/// Bulgarian
		/// </summary>
		public static Language Bulgarian
		{
			get
			{
				return mLanguages[21];
			}
		}

		/// <summary>
		/// Catalan
		/// </summary>
		public static Language Catalan
		{
			get
			{
				return mLanguages[22];
			}
		}

		/// <summary>
		/// Chinese (Taiwan)
		/// </summary>
		public static Language Chinese_Taiwan
		{
			get
			{
				// 0x0404 is also the fallback for an unlisted Chinese sublanguage, since a low
				// byte of 0x04 maps back to 0x0404.
				return mLanguages[23];
			}
		}
		
		/// <summary>
		/// Chinese (PRC)
		/// </summary>
		public static Language Chinese_PRC
		{
			get
			{
				// Reached by the exact code "zh-cn" or by LCID 0x0804. The bare prefix "zh" finds
				// Chinese_Taiwan instead, which sits earlier in the table.
				return mLanguages[24];
			}
		}
		
		/// <summary>
		/// Chinese (Hong Kong)
		/// </summary>
		public static Language Chinese_HongKong
		{
			get
			{
				return mLanguages[25];
			}
		}

		/// <summary>
		/// Chinese (Singapore)
		/// </summary>
		public static Language Chinese_Singapore
		{
			get
			{
				return mLanguages[26];
			}
		}

		/// <summary>
		/// Croatian
		/// </summary>
		public static Language Croatian
		{
			get
			{
				// 0x041A is the base identifier tried for any unlisted identifier whose low byte
				// is 0x1A. The two Serbian entries are found only by their exact identifiers.
				return mLanguages[27];
			}
		}
		
		/// <summary>
		/// Czech
		/// </summary>
		public static Language Czech
		{
			get
			{
				return mLanguages[28];
			}
		}

		/// <summary>
		/// Danish
		/// </summary>
		public static Language Danish
		{
			get
			{
				return mLanguages[29];
			}
		}
		/// <summary>
		/// Dutch
		/// </summary>
		public static Language Dutch
		{
			get
			{
				// Its code "nl" is an exact two-letter entry, so an unlisted "nl-xx" resolves here
				// in the second pass.
				return mLanguages[30];
			}
		}

		/// <summary>
		/// Dutch (Belgium)
		/// </summary>
		public static Language Dutch_Belgium
		{
			get
			{
				return mLanguages[31];
			}
		}

		/// <summary>
		/// English (US)
		/// </summary>
		public static Language English_US
		{
			get
			{
				// 0x0409 is the fallback target for every English identifier missing from the
				// table, for example 0x3409 or 0x4009.
				return mLanguages[32];
			}
		}

		/// <summary>
		/// English (UK)
		/// </summary>
		public static Language English_UK
		{
			get
			{
				return mLanguages[33];
			}
		}

		/// <summary>
		/// English (Australian)
		/// </summary>
		public static Language English_Australia
		{
			get
			{
				return mLanguages[34];
			}
		}

		/// <summary>
		/// English (Canadian)
		/// </summary>
		public static Language English_Canada
		{
			get
			{
				return mLanguages[35];
			}
		}

		/// <summary>
		/// English (New Zealand)
		/// </summary>
		public static Language English_NewZealand
		{
			get
			{
				return mLanguages[36];
			}
		}

		/// <summary>
		/// English (Ireland)
		/// </summary>
		public static Language English_Ireland
		{
			get
			{
				return mLanguages[37];
			}
		}

		/// <summary>
		/// English (South Africa)
		/// </summary>
		public static Language English_SouthAfrica
		{
			get
			{
				return mLanguages[38];
			}
		}

		/// <summary>
		/// English (Jamaica)
		/// </summary>
		public static Language English_Jamaica
		{
			get
			{
				return mLanguages[39];
			}
		}

		/// <summary>
		/// English (Caribbean)
		/// </summary>
		public static Language English_Caribbean
		{
			get
			{
				// Its code is plain "en", so it, not English_US, answers FromLanguageCode("en")
				// and any unlisted "en-" code.
				return mLanguages[40];
			}
		}

		/// <summary>
		/// English (Belize)
		/// </summary>
		public static Language English_Belize
		{
			get
			{
				return mLanguages[41];
			}
		}

		/// <summary>
		/// English (Trinidad)
		/// </summary>
		public static Language English_Trinidad
		{
			get
			{
				return mLanguages[42];
			}
		}

		/// <summary>
		/// English (Indian)
		/// </summary>
		public static Language English_Indian
		{
			get
			{
				// 0x4009 is 16393. It is found by exact match, so its sublanguage is kept rather
				// than collapsed to 0x0409.
				return mLanguages[43];
			}
		}

		/// <summary>
		/// Estonian
		/// </summary>
		public static Language Estonian
		{
			get
			{
				return mLanguages[44];
			}
		}

		/// <summary>
		/// Faeroese
		/// </summary>
		public static Language Faeroese
		{
			get
			{
				// 0x0438 with code "fo"; there is no regional variant, so FromLCID finds it only
				// by this exact value.
				return mLanguages[45];
			}
		}

		/// <summary>
		/// Farsi
		/// </summary>
		public static Language Farsi
		{
			get
			{
				return mLanguages[46];
			}
		}

		/// <summary>
		/// Finnish
		/// </summary>
		public static Language Finnish
		{
			get
			{
				return mLanguages[47];
			}
		}

		/// <summary>
		/// French
		/// </summary>
		public static Language French
		{
			get
			{
				// Code "fr" and LCID 0x040C. Unlisted French identifiers such as 0x180C fall back
				// here.
				return mLanguages[48];
			}
		}

		/// <summary>
		/// French (Belgium)
		/// </summary>
		public static Language French_Belgium
		{
			get
			{
				return mLanguages[49];
			}
		}

		/// <summary>
		/// French (Canada)
		/// </summary>
		public static Language French_Canada
		{
			get
			{
				return mLanguages[50];
			}
		}

		/// <summary>
		/// French (Switzerland)
		/// </summary>
		public static Language French_Switzerland
		{
			get
			{
				return mLanguages[51];
			}
		}

		/// <summary>
		/// French (Luxembourg)
		/// </summary>
		public static Language French_Luxembourg
		{
			get
			{
				// 0x140C is 5132 in decimal; LCIDHex reports it as "140C".
				return mLanguages[52];
			}
		}

		/// <summary>
		/// German
		/// </summary>
		public static Language German
		{
			get
			{
				// 0x0407 is the fallback for unlisted German identifiers such as 0x1807.
				return mLanguages[53];
			}
		}

		/// <summary>
		/// German (Switzerland)
		/// </summary>
		public static Language German_Switzerland
		{
			get
			{
				return mLanguages[54];
			}
		}

		/// <summary>
		/// German (Austria)
		/// </summary>
		public static Language German_Austria
		{
			get
			{
				return mLanguages[55];
			}
		}

		/// <summary>
		/// German (Luxembough)
		/// </summary>
		public static Language German_Luxembourg
		{
			get
			{
				// 0x1007 is 4103. Code lookups reach it only with the exact "de-lu".
				return mLanguages[56];
			}
		}

		/// <summary>
		/// German (Liechtenstein)
		/// </summary>
		public static Language German_Liechtenstein
		{
			get
			{
				// Last of the five German entries. An unlisted German identifier still falls back
				// to German_Standard at 0x0407, not here.
				return mLanguages[57];
			}
		}

		/// <summary>
		/// Greek
		/// </summary>
		public static Language Greek
		{
			get
			{
				return mLanguages[58];
			}
		}

		/// <summary>
		/// Hebrew
		/// </summary>
		public static Language Hebrew
		{
			get
			{
				return mLanguages[59];
			}
		}

		/// <summary>
		/// Hindi
		/// </summary>
		public static Language Hindi
		{
			get
			{
				return mLanguages[60];
			}
		}

		/// <summary>
		/// Hungarian
		/// </summary>
		public static Language Hungarian
		{
			get
			{
				return mLanguages[61];
			}
		}

		/// <summary>
		/// Icelandic
		/// </summary>
		public static Language Icelandic
		{
			get
			{
				return mLanguages[62];
			}
		}

		/// <summary>
		/// Indonesian
		/// </summary>
		public static Language Indonesian
		{
			get
			{
				return mLanguages[63];
			}
		}

		/// <summary>
		/// Italian
		/// </summary>
		public static Language Italian
		{
			get
			{
				return mLanguages[64];
			}
		}

		/// <summary>
		/// Italian (Switzerland)
		/// </summary>
		public static Language Italian_Switzerland
		{
			get
			{
				return mLanguages[65];
			}
		}

		/// <summary>
		/// Japanese
		/// </summary>
		public static Language Japanese
		{
			get
			{
				// Stored under "ja", so "ja" and "ja-jp" reach it through FromLanguageCode.
				// LCID 0x0411 always finds it.
				return mLanguages[66];
			}
		}

		/// <summary>
		/// Korean
		/// </summary>
		public static Language Korean
		{
			get
			{
				return mLanguages[67];
			}
		}

		/// <summary>
		/// Latvian
		/// </summary>
		public static Language Latvian
		{
			get
			{
				return mLanguages[68];
			}
		}

		/// <summary>
		/// Lithuanian
		/// </summary>
		public static Language Lithuanian
		{
			get
			{
				return mLanguages[69];
			}
		}

		/// <summary>
		/// Macedonian
		/// </summary>
		public static Language Macedonian
		{
			get
			{
				return mLanguages[70];
			}
		}

		/// <summary>
		/// Malay (Malaysia)
		/// </summary>
		public static Language Malay_Malaysia
		{
			get
			{
				return mLanguages[71];
			}
		}

		/// <summary>
		/// Maltese
		/// </summary>
		public static Language Maltese
		{
			get
			{
				return mLanguages[72];
			}
		}

		/// <summary>
		/// Norwegian (Bokmal)
		/// </summary>
		public static Language Norwegian_Bokmal
		{
			get
			{
				// First entry with code "no", so FromLanguageCode("no") stops here.
				return mLanguages[73];
			}
		}

		/// <summary>
		/// Norwegian (Nynorsk)
		/// </summary>
		public static Language Norwegian_Nynorsk
		{
			get
			{
				// Shares "no" with the entry before it, so code lookups never return it. Use LCID
				// 0x0814, the locale name or this property.
				return mLanguages[74];
			}
		}

		/// <summary>
		/// Polish
		/// </summary>
		public static Language Polish
		{
			get
			{
				return mLanguages[75];
			}
		}

		/// <summary>
		/// Portuguese (Brazilian)
		/// </summary>
		public static Language Portuguese_Brazil
		{
			get
			{
				// An unlisted "pt-" code lands on Portuguese_Standard, whose whole code is "pt".
				// An unlisted Portuguese identifier such as 0x0C16 falls back here instead, to
				// 0x0416.
				return mLanguages[76];
			}
		}

		/// <summary>
		/// Portuguese (Portugal)
		/// </summary>
		public static Language Portuguese
		{
			get
			{
				return mLanguages[77];
			}
		}

		/// <summary>
		/// Romanian
		/// </summary>
		public static Language Romanian
		{
			get
			{
				return mLanguages[78];
			}
		}

		/// <summary>
		/// Russian
		/// </summary>
		public static Language Russian
		{
			get
			{
				// Single entry with whole code "ru", so "ru-ru" reaches it in the second pass.
				return mLanguages[79];
			}
		}

		/// <summary>
		/// Serbian (Latin)
		/// </summary>
		public static Language Serbian_Latin
		{
			get
			{
				// First "sr" entry, so FromLanguageCode("sr") returns this one.
				return mLanguages[80];
			}
		}

		/// <summary>
		/// Serbian (Cyrillic)
		/// </summary>
		public static Language Serbian_Cyrillic
		{
			get
			{
				// Shares "sr" with Serbian_Latin, so only LCID 0x0C1A, the locale name or this
				// property reach it.
				return mLanguages[81];
			}
		}

		/// <summary>
		/// Slovak
		/// </summary>
		public static Language Slovak
		{
			get
			{
				// The table writes 0x41B, which is the same value as 0x041B; LCIDHex still prints
				// "041B".
				return mLanguages[82];
			}
		}

		/// <summary>
		/// Slovenian
		/// </summary>
		public static Language Slovenian
		{
			get
			{
				return mLanguages[83];
			}
		}

		/// <summary>
		/// Spanish (Modern Sort)
		/// </summary>
		public static Language Spanish_Modern
		{
			get
			{
				// First of the "es" pair, so FromLanguageCode("es") returns it. LCID fallback goes
				// to 0x040A instead, because 0x0C0A's low byte maps there.
				return mLanguages[84];
			}
		}

		/// <summary>
		/// Spanish (Traditional Sort)
		/// </summary>
		public static Language Spanish_Traditional
		{
			get
			{
				// Never returned by a code lookup. It is what FromLCID gives for an unlisted
				// Spanish identifier such as 0x540A.
				return mLanguages[85];
			}
		}

		/// <summary>
		/// Spanish (Mexico)
		/// </summary>
		public static Language Spanish_Mexico
		{
			get
			{
				return mLanguages[86];
			}
		}

		/// <summary>
		/// Spanish (Guatemala)
		/// </summary>
		public static Language Spanish_Guatemala
		{
			get
			{
				return mLanguages[87];
			}
		}

		/// <summary>
		/// Spanish (Costa Rica)
		/// </summary>
		public static Language Spanish_Costa_Rica
		{
			get
			{
				return mLanguages[88];
			}
		}

		/// <summary>
		/// Spanish (Panama)
		/// </summary>
		public static Language Spanish_Panama
		{
			get
			{
				return mLanguages[89];
			}
		}

		/// <summary>
		/// Spanish (Dominican Republic)
		/// </summary>
		public static Language Spanish_Dominican_Republic
		{
			get
			{
				return mLanguages[90];
			}
		}

		/// <summary>
		/// Spanish (Venezuela)
		/// </summary>
		public static Language Spanish_Venezuela
		{
			get
			{
				return mLanguages[91];
			}
		}

		/// <summary>
		/// Spanish (Colombia)
		/// </summary>
		public static Language Spanish_Colombia
		{
			get
			{
				return mLanguages[92];
			}
		}

		/// <summary>
		/// Spanish (Peru)
		/// </summary>
		public static Language Spanish_Peru
		{
			get
			{
				return mLanguages[93];
			}
		}

		/// <summary>
		/// Spanish (Argentina)
		/// </summary>
		public static Language Spanish_Argentina
		{
			get
			{
				return mLanguages[94];
			}
		}

		/// <summary>
		/// Spanish (Ecuador)
		/// </summary>
		public static Language Spanish_Ecuador
		{
			get
			{
				return mLanguages[95];
			}
		}

		/// <summary>
		/// Spanish (Chile)
		/// </summary>
		public static Language Spanish_Chile
		{
			get
			{
				return mLanguages[96];
			}
		}

		/// <summary>
		/// Spanish (Uruguay)
		/// </summary>
		public static Language Spanish_Uruguay
		{
			get
			{
				return mLanguages[97];
			}
		}

		/// <summary>
		/// Spanish (Paraguay)
		/// </summary>
		public static Language Spanish_Paraguay
		{
			get
			{
				return mLanguages[98];
			}
		}

		/// <summary>
		/// Spanish (Bolivia)
		/// </summary>
		public static Language Spanish_Bolivia
		{
			get
			{
				return mLanguages[99];
			}
		}

		/// <summary>
		/// Spanish (El Salvador)
		/// </summary>
		public static Language Spanish_El_Salvador
		{
			get
			{
				return mLanguages[100];
			}
		}

		/// <summary>
		/// Spanish (Honduras)
		/// </summary>
		public static Language Spanish_Honduras
		{
			get
			{
				return mLanguages[101];
			}
		}

		/// <summary>
		/// Spanish (Nicaragua)
		/// </summary>
		public static Language Spanish_Nicaragua
		{
			get
			{
				return mLanguages[102];
			}
		}

		/// <summary>
		/// Spanish (Puerto Rico)
		/// </summary>
		public static Language Spanish_Puerto_Rico
		{
			get
			{
				// 0x500A is the highest Spanish identifier listed; this is the last of twenty
				// Spanish entries at positions 84 to 103.
				return mLanguages[103];
			}
		}

		/// <summary>
		/// Swedish
		/// </summary>
		public static Language Swedish
		{
			get
			{
				return mLanguages[104];
			}
		}

		/// <summary>
		/// Swedish (Finland)
		/// </summary>
		public static Language Swedish_Finland
		{
			get
			{
				// 0x81D equals 0x081D, and LCIDHex pads it to "081D".
				return mLanguages[105];
			}
		}

		/// <summary>
		/// Thai
		/// </summary>
		public static Language Thai
		{
			get
			{
				return mLanguages[106];
			}
		}

		/// <summary>
		/// Tswana
		/// </summary>
		public static Language Tswana
		{
			get
			{
				return mLanguages[107];
			}
		}

		/// <summary>
		/// Turkish
		/// </summary>
		public static Language Turkish
		{
			get
			{
				return mLanguages[108];
			}
		}

		/// <summary>
		/// Ukrainian
		/// </summary>
		public static Language Ukrainian
		{
			get
			{
				return mLanguages[109];
			}
		}

		/// <summary>
		/// Urdu
		/// </summary>
		public static Language Urdu
		{
			get
			{
				return mLanguages[110];
			}
		}

		/// <summary>
		/// Vietnamese
		/// </summary>
		public static Language Vietnamese
		{
			get
			{
				return mLanguages[111];
			}
		}

		/// <summary>
		/// Xhosa
		/// </summary>
		public static Language Xhosa
		{
			get
			{
				return mLanguages[112];
			}
		}

		/// <summary>
		/// Zulu
		/// </summary>
		public static Language Zulu
		{
			get
			{
				// Last real language; only Test_Language follows it.
				return mLanguages[113];
			}
		}

		/// <summary>
		/// Test language
		/// </summary>
		public static Language Test_Language
		{
			get
			{
				// Last index, 114, of a 115-entry table. FromLCID(0xFFFF) and
				// FromLanguageCode("xx") return it, but an unlisted identifier with low byte 0xFF
				// falls back to 0x04FF, not to this entry.
				return mLanguages[114];
			}
		}
		#endregion
	}
}
