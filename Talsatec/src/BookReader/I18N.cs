/*
 * Gives the program translated strings for the current locale and writes them onto forms, menus
 * and toolbars. The constructor passes the language file stream to LoadLanguageFile. That method
 * tells the nested layout from the flat one by whether an internationalisation element exists. It
 * fills mLanguages with Language objects, which in turn hold Country tables. Every lookup splits
 * the locale into language and country parts and falls back to the default language's default
 * country where needed. Keys are built from a parent name and a control name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using System.Management;
using System.Security.Cryptography;

namespace Talsatec.BookReader
{
    /// <summary>
    /// This class will provide a sudo language file interface to the application.
    /// </summary>
    public class I18N
    {
        /// <summary>
        /// Culture name such as en-GB or fr. The first constructor sets it from the current
        /// culture, and Apply rewrites it when its language cannot be resolved.
        /// </summary>
        private string mLocale;

        /// <summary>
        /// The locale used for the current working language
        /// </summary>
        public string Locale
        {
            get { return mLocale; }
            set { mLocale = value; }
        }

        /// <summary>
        /// Language code used when the locale's language is not in the file. It is read from the
        /// defaultLanguage attribute, or fixed to en for the flat layout.
        /// </summary>
        private string mDefaultLanguage;

        /// <summary>
        /// The default language
        /// </summary>
        public string DefaultLanguage
        {
            get { return mDefaultLanguage; }
            set { mDefaultLanguage = value; }
        }

        /// <summary>
        /// Filled only by the two loaders, each of which clears it first; searched by code through
        /// Language's implicit conversion from string.
        /// </summary>
        List<Language> mLanguages = new List<Language>();      //A list of each language available.

        /// <summary>
        /// The internationalisation object will load a language file
        /// </summary>
        /// <param name="languageFile">A XML file, containing the appropriate language contents.</param>
        public I18N(Stream languageFile)
        {
            // Uses the user's formatting culture, not the UI culture.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            mLocale = ci.Name;
            LoadLanguageFile(languageFile);
        }

        /// <summary>
        /// The internationalisation object will load a language file
        /// </summary>
        /// <param name="languageFile">A XML file, containing the appropriate language contents.</param>
        /// <param name="locale">The language to use.</param>
        public I18N(Stream languageFile, string locale)
        {
            mLocale = locale;
            LoadLanguageFile(languageFile);
        }

        /// <summary>
        /// Returns the contents of a given key.
        /// </summary>
        public string this[string key]
        {
            get
            {
                try
                {
                    Country country;

                    // For locale fr-CA with fr loaded, this gives fr's CA table, or fr's default
                    // country if CA is absent. With fr absent it gives the default language's
                    // default country. A locale without a dash uses that language's default
                    // country.
                    if (mLocale.Contains("-"))
                    {
                        string[] loc = mLocale.Split('-');
                        if (mLanguages.Contains(loc[0]))
                        {
                            country = mLanguages[mLanguages.IndexOf(loc[0])][loc[1]];
                        }
                        else
                            country = mLanguages[mLanguages.IndexOf(mDefaultLanguage)].DefaultCountry;
                    }
                    else
                        country = mLanguages[mLanguages.IndexOf(mLocale)].DefaultCountry;
                        
                    // A missing key, a null country or any other failure lands in the catch and
                    // returns the key unchanged, so untranslated text shows its key.
                    return country[key];
                }
                catch
                {
                    //Fail silently.
                    return key;
                }
            }
        }

        /// <summary>
        /// Determiens if the given key is used in the language file.
        /// </summary>
        /// <param name="key">The key to look for.</param>
        /// <returns>Returns true if found, false if not found.</returns>
        public bool Contains(string key)
        {
            // Resolves the country like the indexer but has no fallback to the default language,
            // so a locale whose language is not loaded, or a country that cannot be resolved,
            // gives false.
            Country country;

            if (mLocale.Contains("-"))
            {
                string[] loc = mLocale.Split('-');
                if (!mLanguages.Contains(loc[0]))
                    return false;
                country = mLanguages[mLanguages.IndexOf(loc[0])][loc[1]];
            }
            else if (mLanguages.Contains(mLocale))
                country = mLanguages[mLanguages.IndexOf(mLocale)].DefaultCountry;
            else
                return false;

            return country != null && country.Contains(key);
        }

        /// <summary>
        /// Determines if the language file is able to provide support for the requested language.
        /// </summary>
        /// <param name="language">The language to look for.</param>
        /// <returns>True if the language was found, false otherwise.</returns>
        public bool HasLanguage(string language)
        {
            // Only the language part counts: HasLanguage("fr-CA") is true whenever fr is loaded,
            // whatever its countries.
            Language lang = new Language(language.Split('-')[0]);
            return mLanguages.Contains(lang);
        }

        /// <summary>
        /// Applies the translation to a single control using the current language.
        /// </summary>
        /// <param name="control">The control to apply the translation to.</param>
        public void Apply(Control control)
        {
            // Uses the control's own parent as the key prefix for it and all its descendants; a
            // top-level form, which has no parent, is its own prefix.
            Apply(control, true, control.Parent ?? control);
        }

        /// <summary>
        /// Applies languageFile settings to a control
        /// </summary>
        /// <param name="control">The control to apply the languageFile settings too</param>
        /// <param name="applyToChildren">True if the settings are to be applied to the childrens controls.</param>
        /// <param name="parent">The parent control.</param>
        public void Apply(Control control, bool applyToChildren, Control parent)
        {
            Country country;

            try
            {
                if (mLocale.Contains("-"))
                {
                    string[] loc = mLocale.Split('-');
                    if (mLanguages.Contains(loc[0]))
                    {
                        country = mLanguages[mLanguages.IndexOf(loc[0])][loc[1]];
                    }
                    else
                        country = mLanguages[mLanguages.IndexOf(mDefaultLanguage)].DefaultCountry;
                }
                else
                    country = mLanguages[mLanguages.IndexOf(mLocale)].DefaultCountry;
            }
            catch
            {
                // When the locale cannot be resolved, the default language's default country is
                // used and the locale is rewritten to match, so later lookups resolve directly.
                // For example, en with default country GB gives en-GB. If the default language is
                // missing too, this throws out of Apply.
                country = mLanguages[mLanguages.IndexOf(mDefaultLanguage)].DefaultCountry;
                mLocale = mLanguages[mLanguages.IndexOf(mDefaultLanguage)].Code + "-" + country.Code;
            }
            
            Apply(control, applyToChildren, country, parent);
        }

        /// <summary>
        /// parent stays the same through the whole recursion. Every control, menu item and toolbar
        /// item beneath it is keyed as the parent's name, a dot and its own name, e.g.
        /// MainForm.btnOpen; names of nested containers are not part of the key. Controls without a
        /// key keep their current text.
        /// </summary>
        private void Apply(Control control, bool applyToChildren, Country country, Control parent)
        {

            if (country.Contains(parent.Name + "." + control.Name))
            {
                control.Text = country[parent.Name + "." + control.Name];
            }

            if (applyToChildren)
            {
                // Compares the exact type name, so classes derived from MenuStrip or ToolStrip are
                // only walked as ordinary controls and their items are not translated.
                if (control.GetType().FullName.Equals("System.Windows.Forms.MenuStrip"))
                {
                    // Top-level menu items are translated first, then their drop-down trees
                    // through DoToolStripItems; other top-level items are passed over.
                    foreach (ToolStripMenuItem menuItem in (control as MenuStrip).Items.OfType<ToolStripMenuItem>())
                    {
                        if (country.Contains(parent.Name + "." + menuItem.Name))
                        {
                            menuItem.Text = country[parent.Name + "." + menuItem.Name];
                        }

                        if (menuItem.HasDropDownItems)
                        {
                            DoToolStripItems(menuItem.DropDownItems, country, parent);
                        }
                    }
                }
                else if (control.GetType().FullName.Equals("System.Windows.Forms.ToolStrip"))
                {
                    // Toolbar items are handled one level deep; their drop-downs are not walked.
                    foreach (ToolStripItem item in (control as ToolStrip).Items)
                    {
                        if (country.Contains(parent.Name + "." + item.Name))
                        {
                            item.Text = country[parent.Name + "." + item.Name];
                        }
                    }
                }

                // Runs for every control, including menu strips and toolbars after their items.
                foreach (System.Windows.Forms.Control ctl in control.Controls)
                {
                    Apply(ctl, true, country, parent);
                }
            }
        }

        /// <summary>
        /// Walks a drop-down tree depth first, using the same parent-name key prefix.
        /// </summary>
        private void DoToolStripItems(ToolStripItemCollection dropDownItem, Country country, Control parent)
        {
            foreach (object o in dropDownItem)
            {
                // Only items whose exact type is ToolStripMenuItem are touched; separators and
                // other item types are passed over.
                if (o.GetType().Equals(typeof(ToolStripMenuItem)))
                {
                    ToolStripMenuItem menu = o as ToolStripMenuItem;
                    // A submenu is translated and then descended into; a leaf is translated only
                    // when it already has non-empty text.
                    if (menu.HasDropDownItems)
                    {
                        if (country.Contains(parent.Name + "." + menu.Name))
                        {
                            menu.Text = country[parent.Name + "." + menu.Name];
                        }

                        DoToolStripItems(menu.DropDownItems, country, parent);
                    }
                    else if (!menu.Text.Equals(string.Empty))
                    {
                        if (country.Contains(parent.Name + "." + menu.Name))
                        {
                            menu.Text = country[parent.Name + "." + menu.Name];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load a lanugage from a Language file.  
        /// </summary>
        private void LoadLanguageFile(Stream languageFile)
        {
            // Reads the stream forward once to detect the layout; the flat layout then rewinds it,
            // so the stream must support seeking.
            XmlTextReader reader = new XmlTextReader(languageFile);
            reader.WhitespaceHandling = WhitespaceHandling.None;

            // When no internationalisation element exists, ReadToFollowing reaches the end of the
            // file and the node type becomes None, which selects the flat layout below.
            reader.ReadToFollowing("internationalisation");


            //Check if root node exists: If it exists, is the Language file and should be read.
            //Otherwise, the language is the TalsatecRead format and should be read as such.
            if (reader.NodeType == XmlNodeType.None)
            {
                //Attempt to use the TalsatecRead method of loading language files.
                languageFile.Seek(0, SeekOrigin.Begin);
                LoadAltLanguageFile(languageFile);
                languageFile.Close();
                return;
            }

            // In the nested layout the root carries defaultLanguage. Each following language
            // element goes to Language.Load, which reads its countries before the loop looks for
            // the next language.
            mDefaultLanguage = reader.GetAttribute("defaultLanguage");
            mLanguages.Clear();

            while (reader.ReadToFollowing("language"))
            {
                Language language = new Language();
                language.Load(reader);

                mLanguages.Add(language);
            }

            reader.Close();
        }

        /// <summary>
        /// Loads the languageFile file of any language matching ./text/content/@language/text() 
        /// provided the target file uses TalsatecRead's format.
        /// </summary>
        /// <param name="languageFile"></param>
        private void LoadAltLanguageFile(Stream languageFile)
        {
            // Runs after the caller rewound the stream. One pass over all content tags builds the
            // language list, then each Language rereads the stream from the start.
            XmlTextReader reader = new XmlTextReader(languageFile);
            reader.WhitespaceHandling = WhitespaceHandling.None;

            //TalsatecRead's languageFile template doesn't specify a root node, so we need to locate the first
            //node named 'language'
            reader.ReadToFollowing("language");

            // The flat layout has no default-language attribute, so en is the fallback whether or
            // not the file contains it.
            mDefaultLanguage = "en";

            mLanguages.Clear();

            while (reader.ReadToFollowing("content"))
            {
                String lang = reader.GetAttribute("language");

                // en-GB and en-US both become en, so each language is listed once; a tag without a
                // dash is taken whole as the language.
                if (lang.Contains("-"))
                {
                    lang = lang.Split('-')[0]; //Get the language only, cutting out the country
                }
                
                if (!mLanguages.Contains(lang))
                {
                    Language language = new Language(lang);
                    mLanguages.Add(language);
                }
            }

            foreach (Language language in mLanguages)
            {
                // Each language reads forward from the start, so the position is reset before
                // every one.
                languageFile.Seek(0, SeekOrigin.Begin);
                language.LoadAlt(languageFile);
            }

            languageFile.Close();
        }

    }
}
