/*
 * Looks up translated strings from the embedded Strings resources for one culture. It also formats
 * dates and times with that culture's short date, short time and full date-time patterns. The
 * culture comes from a culture code, an explicit CultureInfo, or the current thread's culture, and
 * can be replaced later through Culture.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Threading;
using UnityEngine;

namespace IxriFen.ShootyBird.Assets.Scripts.Localization
{
    public enum StringsEnum
    {
        SomeString
    }

    public class LocalizationManager
    {
        public CultureInfo Culture { get; set; }
        private ResourceManager _resourceManager;

        public LocalizationManager(string cultureCode) : this(new CultureInfo(cultureCode))
        { }

        public LocalizationManager(CultureInfo culture = null)
        {
            string ns = "IxriFen.ShootyBird.Assets.Scripts.Localization.Strings";
            string file = "Strings";

            _resourceManager = new ResourceManager($"{ns}.{file}", typeof(LocalizationManager).Assembly);

            if (culture == null)
            {
                // A null culture captures the thread's culture at construction time; later thread
                // changes do not reach this instance.
                Culture = Thread.CurrentThread.CurrentCulture;
            }
            else
            {
                Culture = culture;
            }
        }

        public string GetString(string s)
        {
            var msg = _resourceManager.GetString(s, Culture);

            // A missing key returns visible placeholder text rather than null, for example "String
            // Not Found: SomeString".
            if(msg == null)
            {
                return $"String Not Found: {s}";
            }

            return msg;
        }

        public string this[string s]
        {
            get { return GetString(s); }
        }

        public string GetDateString(DateTime s)
        {
            // Culture supplies both the pattern and the formatting, so separators and names also
            // follow it.
            return s.ToString(Culture.DateTimeFormat.ShortDatePattern, Culture);
        }

        public string GetTimeString(DateTime s)
        {
            return s.ToString(Culture.DateTimeFormat.ShortTimePattern, Culture);
        }

        public string GetDateTimeString(DateTime s)
        {
            return s.ToString(Culture.DateTimeFormat.FullDateTimePattern, Culture);
        }
    }
}
