/*
 * Checks nicknames and invitation codes and masks banned words in text, using the stored bad-word
 * records. IsBadNickname and ToFilteredString consult the records only while both this control and
 * that record storage are opened; otherwise nothing is flagged and text is returned unchanged.
 * IsBadInvitationCode depends on neither.
 */
using System;
using System.Text.RegularExpressions;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents
{
    public static class WordFilterControl
    {
        private const string CLASSNAME = "WordFilterControl";

        public static bool IsOpened { get; private set; }

        public static void Open()
        {
            Close();
            IsOpened = true;
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
            }
        }

        public static bool IsBadNickname(string nickname)
        {
            if (IsOpened && Storage<short, BadNicknameData>.IsOpened)
            {
                foreach (BadNicknameData item in Storage<short, BadNicknameData>.Values)
                {
                    // Strict entries match anywhere inside the nickname; non-strict entries match
                    // only the whole nickname exactly.
                    if (item.strict == true)
                    {
                        if (nickname.IndexOf(item.keyword) != -1)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (nickname == item.keyword)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static bool IsBadInvitationCode(string code)
        {
            // Flags any code that is empty or holds a character outside ASCII letters and digits,
            // e.g. "AB12" passes and "AB-12" is bad.
            Regex checker = new Regex("^[A-Za-z0-9]+$");
            return !checker.IsMatch(code);
        }

        /// <summary>
        /// Public and mutable, so the mask width is its length times the keyword length.
        /// </summary>
        public static string ReplacedChar = "*";

        public static string ToFilteredString(string text)
        {
            string filteredResultText = text;

            if (IsOpened && Storage<short, BadNicknameData>.IsOpened)
            {
                foreach (BadNicknameData item in Storage<short, BadNicknameData>.Values)
                {
                    // Only entries marked for word filtering are applied, in storage order, each
                    // on the text already masked by earlier ones.
                    if (item.wordFilter && filteredResultText.Contains(item.keyword))
                    {
                        filteredResultText = DoReplace(filteredResultText, item.keyword);
                    }
                }
            }

            return filteredResultText;
        }

        private static string DoReplace(string target, string str)
        {
            string strAsterisk = string.Empty;
            // Builds one mask character per keyword character, e.g. "abc" becomes "***", so the
            // text keeps its length.
            for (int i = 0, length = str.Length; i < length; ++i)
            {
                strAsterisk += ReplacedChar;
            }

            return target.Replace(str, strAsterisk);
        }
    }
}
