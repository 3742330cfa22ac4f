/*
 * Reads and writes string settings in an INI file through the Windows profile-string functions.
 * Each instance wraps one file path, and a shared static slot holds a program-wide instance that
 * stays null until something assigns it.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Ini
{
    public class IniFile
    {
        public string path;

        public static IniFile ProgramIni = null;

        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key, string Default)
        {
            StringBuilder temp = new StringBuilder(255);
            // Reads at most 255 characters. The native call gets an empty default, so a missing
            // key and an empty value both fall through to the caller's Default.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            if (temp.ToString().Length > 0)
            {
                return (temp.ToString());
            }
            else
            {
                return (Default);
            }
        }
    }
}
