/*
 * Reads and writes key values in an INI file through the Windows private profile functions in
 * kernel32; the path given to the constructor is passed to each call.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace DaldeRex
{
    class IniFile //**************************************************
    {

        public string _Path;


        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section,string key,string val,string filePath);
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string IniPath) //constructor
        {
            _Path = IniPath;
        }

        //-----------------------------------------------------------
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this._Path);
        }


        //-----------------------------------------------------------
        public string IniReadValue(string Section, string Key,string defualt="")
        {
            StringBuilder temp = new StringBuilder(1024);
            // The API gets an empty default, so a return of 0 characters means the key is missing
            // or its value is empty, and both give the caller's default. Longer values are cut to
            // fit the 1024-character buffer.
            int i = GetPrivateProfileString(Section, Key, "", temp, 1024, this._Path);
            if (i > 0)
            {
                return temp.ToString();
            }
            else
            {
                return defualt;
            }
        }

    } //**************************************************
}
