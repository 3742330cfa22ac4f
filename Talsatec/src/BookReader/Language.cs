/*
 * Holds one language read from a language file and the per-country string tables under it, and
 * picks a country with fallback to the language's default. Load reads the nested layout, where the
 * reader already sits on a language element holding country elements. LoadAlt reads the flat
 * layout: it scans every content element's language attribute, then lets each Country rescan the
 * same stream from its start. Equality is by code only, and the implicit conversion from string
 * lets lists of Language be searched with a plain code string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

namespace Talsatec.BookReader
{
    /// <summary>
    /// Two languages are equal when their codes match, compared with string.Equals, so the match is
    /// case-sensitive.
    /// </summary>
    class Language : IEquatable<Language>, IEquatable<string>
    {
        /// <summary>
        /// Countries in file order; searched by code through Country's code equality.
        /// </summary>
        List<Country> mCountries = new List<Country>();
        string mCode;
        /// <summary>
        /// Code of the country used when a requested one is missing. It comes from the
        /// defaultcountry attribute, or in the flat layout from the first matching country seen.
        /// </summary>
        string mDefaultCountry;

        /// <summary>
        /// Lets a code string stand where a Language is expected, as in mLanguages.Contains(loc[0])
        /// in I18N; the new object has a code and no countries.
        /// </summary>
        public static implicit operator Language(string src)
        {
            return new Language(src);
        }

        public Country this[string code]
        {
            get
            {
                // The string is converted to a throwaway Country, and IndexOf matches it by code
                // through IEquatable<Country>.
                int index = mCountries.IndexOf(code);
                if (index < 0)
                {
                    // Stops the fallback from recursing forever when the default country itself is
                    // missing or not given; the caller then gets null. With countries GB and US and
                    // default GB, asking for AU returns GB.
                    if (code == mDefaultCountry)
                        return null;

                    return this[mDefaultCountry];
                }
                return mCountries[index];

            }
        }

        public Country DefaultCountry { get { return this[mDefaultCountry]; } }

        public string Code { get { return mCode; } }

        public Language()
        { }

        public Language(string code)
        {
            mCode = code;
        }

        /// <summary>
        /// Expects the reader positioned on a language element; a language with no country children
        /// ends with an empty country list.
        /// </summary>
        public void Load(XmlTextReader reader)
        {
            mCountries.Clear();

            mCode = reader.GetAttribute("code");
            mDefaultCountry = reader.GetAttribute("defaultcountry");

            if (reader.ReadToDescendant("country"))
            {
                do
                {
                    Country country = new Country();
                    country.Load(reader);
                    mCountries.Add(country);
                }
                while (reader.ReadToNextSibling("country"));
            }
        }

        internal void LoadAlt(System.IO.Stream languageFile)
        {
            // A separate reader over the same stream; the caller must have rewound the stream to
            // its start.
            XmlTextReader reader = new XmlTextReader(languageFile);
            reader.WhitespaceHandling = WhitespaceHandling.None;

            mCountries.Clear();

            //Find all the countries available for this language
            while (reader.ReadToFollowing("content"))
            {
                string lang = reader.GetAttribute("language");
                string code;

                // A tag such as fr-CA splits into language fr and country CA. A tag without a dash
                // gets a country code derived from an MD5 hash of the tag, the same derivation
                // Country.LoadAlt uses, so the two still match.
                if (lang.Contains("-"))
                {
                    code = lang.Split('-')[1]; //Get just the country code part; in otherwords after the '-' sign.
                    lang = lang.Split('-')[0]; //Get language
                }
                else
                {
                    code = Encoding.ASCII.GetString(MD5.Create().ComputeHash(Encoding.Unicode.GetBytes(lang)));
                }


                // Content in other languages is skipped here; this pass only collects the
                // countries of this language.
                if (lang != mCode)
                    continue;


                // Each country is kept once, and the first one met becomes the default unless a
                // default is already set.
                if (!mCountries.Contains(code))
                {
                    if (mDefaultCountry == null)
                        mDefaultCountry = code;

                    Country country = new Country(code);
                    mCountries.Add(country);
                }
            }


            //Load Items for each country within the language
            foreach (Country country in mCountries)
            {
                // Each country needs a fresh pass from the start because Country.LoadAlt reads the
                // whole stream forward.
                languageFile.Seek(0, System.IO.SeekOrigin.Begin);
                country.LoadAlt(languageFile, mCode);
            }
        }

        public bool Equals(string other)
        {
            return mCode.Equals(other);
        }

        public bool Equals(Language other)
        {
            return mCode.Equals(other.mCode);
        }
    }
}
