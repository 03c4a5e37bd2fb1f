/*
 * Wraps the Windows kernel32 profile-string functions to read and write key/value pairs in a
 * single INI file. The path is stored at construction and passed on every call. Writes go straight
 * through. Reads fill a 1024-character buffer and fall back to a caller-supplied default.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace App.IniFiles
{
	internal class IniFile
	{
		/// <summary>
		/// Public and mutable, so reassigning it redirects all later reads and writes.
		/// </summary>
		public string filePath;

		                          // 用类似WritePrivateProfileString这个系统的API填写ini文件
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
		private static extern long WritePrivateProfileString(               // 声明C#版的WritePrivateProfileString  
string section, string key, string value, string iniPath);           //外部无法访问

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
		private static extern int                           // 声明C#版的GetPrivateProfileString
GetPrivateProfileString(string section, string key, string defaultValue, System.Text.StringBuilder buffer, int size, string iniPath);


		public IniFile(string path) { filePath = path; }   // 构造函数


		public void                              // 写INI文件函数
WriteValue(string section, string key, string value)
		{
			WritePrivateProfileString(section, key, value, this.filePath);
			// 对应WritePrivateProfileString(段名[节],变量名,变量名对应的数据,INI路径)
		}
		public string                               // 读INI文件函数
ReadValue(string section, string key, string defaultValue = "")
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(1024);
			// An empty API default means a missing key copies zero characters, so the caller's
			// defaultValue is returned. A key present with an empty value returns defaultValue
			// too. Longer values are cut to fit the 1024-character buffer.
			if (GetPrivateProfileString(section, key, "", buffer, 1024, this.filePath) > 0)
			{                                          // 参考GetPrivateProfileString(string section, string key, string defaultValue, System.Text.StringBuilder buffer, int size, string iniPath)
				return buffer.ToString();                   // 对应GetPrivateProfileString(段名[节],变量名,变量名对应的数据,StringBuilder记录处,StringBuilder大小,INI路径)
			}
			else return defaultValue;
		}
	}
}
