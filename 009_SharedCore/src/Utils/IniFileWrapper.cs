/*
 * Declares kernel32 INI file functions for direct P/Invoke; no CharSet is given, so strings
 * marshal as ANSI and the A variants run.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.Utils
{
    public static class IniFileWrapper
    {
        [DllImport("kernel32")]
        public static extern int WritePrivateProfileSection(
          string Section,
          string Buffer,
          string FilePath
        );

        [DllImport("kernel32")]
        public static extern long WritePrivateProfileString(
          string Section,
          string Key,
          string Value,
          string FilePath
        );

        /// <summary>
        /// Copies at most Size characters into retVal and returns the count copied, using Default
        /// when the key is absent; retVal needs a capacity of at least Size.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(
          string Section,
          string Key,
          string Default,
          System.Text.StringBuilder retVal,
          int Size,
          string FilePath
        );
    }
}
