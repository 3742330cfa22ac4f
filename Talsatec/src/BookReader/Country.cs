/*
 * Holds the key-to-text table of one country of a language and is the object queried for
 * translated strings. Load fills it from the nested layout, where item elements carry a key
 * attribute and their text. LoadAlt fills it from the flat layout, where each item has a key
 * element and content elements tagged with a language and country. Equality is by code, which
 * Language uses to find countries by string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO;

namespace Talsatec.BookReader
{
    class Country : IEquatable<Country>, IEquatable<string>
    {
        /// <summary>
        /// Translated texts by key. In the nested layout a repeated key makes Dictionary.Add throw;
        /// in the flat layout the first matching content for a key is kept.
        /// </summary>
        Dictionary<string, string> mItems = new Dictionary<string, string>();
        string mCode;

        public string Code { get { return mCode; } }

        public static implicit operator Country(string src)
        {
            return new Country(src);
        }

        public Country()
        { }

        public Country(string code)
        {
            mCode = code;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key, which I18N's indexer turns into returning
        /// the key itself; call Contains first to avoid that.
        /// </summary>
        public string this[string key] { get { return mItems[key]; } }

        public bool Contains(string key)
        {
            return mItems.ContainsKey(key);
        }

        public void Load(XmlTextReader reader)
        {
            mItems.Clear();
           
            // Expects the reader on a country element.
            mCode = reader.GetAttribute("code");

            if (reader.ReadToDescendant("item"))
            {
                do
                {
                    string key = reader.GetAttribute("key");
                    // ReadString leaves the reader on the item's end tag, and Read moves to the
                    // following node. The loop ends on the first node not named item, normally the
                    // country's end tag.
                    string item = reader.ReadString();
                    mItems.Add(key, item);
                    reader.Read();
                }
                while (reader.Name == "item");
            }
        }

        /// <summary>
        /// baseLang is the owning language's code; only content tagged with that language and this
        /// country's code is taken. The stream must be at its start.
        /// </summary>
        internal void LoadAlt(Stream languageFile, string baseLang)
        {
            XmlTextReader reader = new XmlTextReader(languageFile);
            reader.WhitespaceHandling = WhitespaceHandling.None;

            mItems.Clear();

            while (reader.ReadToFollowing("item"))
            {
                // Limits the content search to this item, so a later item's content is not taken
                // for this key.
                XmlReader itemReader = reader.ReadSubtree();
                itemReader.ReadToFollowing("key");
                string key = itemReader.ReadString();
                
                while (itemReader.ReadToFollowing("content"))
                {
                    string lang = reader.GetAttribute("language");
                    string code;

                    if (lang.Contains("-"))
                    {
                        code = lang.Split('-')[1]; //Get just the country code part; in otherwords after the '-' sign.
                        lang = lang.Split('-')[0]; //Get language
                    }
                    else
                    {
                        // Same derivation as in Language.LoadAlt for tags without a country, so
                        // the codes line up.
                        code = Encoding.ASCII.GetString(MD5.Create().ComputeHash(Encoding.Unicode.GetBytes(lang)));
                    }

                    // With baseLang en and code GB, content tagged en-GB is taken, while en-US and
                    // fr-GB are not; a second en-GB content for the same key is ignored.
                    if (lang == baseLang && code == mCode && !mItems.ContainsKey(key))
                    {
                        mItems.Add(key, reader.ReadString());
                    }
                }
            }
        }

        public bool Equals(Country other)
        {
            return mCode.Equals(other.mCode);
        }

        public bool Equals(string other)
        {
            return mCode.Equals(other);
        }
    }
}
