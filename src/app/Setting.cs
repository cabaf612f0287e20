/*
 * Persists user settings and a device identifier in Unity PlayerPrefs. Each property reads or
 * writes its own key on every access and returns a default when the key is absent. The identifier
 * is generated once, saved, and then cached in a static field for the rest of the process.
 * IsFacebookInit is only an in-memory flag and is not saved.
 */
namespace com.quaretra.superstar.app
{
	using UnityEngine;
	using System;
    using System.Text;

	public static class Setting
	{
        # region Note Synchronize

        public static int NoteSync
        {
            get
            {
                return PlayerPrefs.GetInt("setting_sync", 0);
            }
            set
            {
                PlayerPrefs.SetInt("setting_sync", value);
            }
        }

        /// <summary>
        /// The int under "setting_cali" and the float Calibration under "setting_cali2" are
        /// separate keys, so writing one never changes the other.
        /// </summary>
        public static int Calibration_Old
        {
            get
            {
                return PlayerPrefs.GetInt("setting_cali", 0);
            }
            set
            {
                PlayerPrefs.SetInt("setting_cali", value);
            }
        }

        /// <summary>
        /// The Calibration setter does not enforce these bounds, so a caller must clamp values to
        /// ±0.2 itself.
        /// </summary>
        public const float CALI_MIN = -0.2f;
        public const float CALI_MAX = +0.2f;

        public static float Calibration
        {
            get
            {
                return PlayerPrefs.GetFloat("setting_cali2", 0);
            }
            set
            {
                PlayerPrefs.SetFloat("setting_cali2", value);
            }
        }

        public static bool IsLowQuality
        {
            get
            {
                // Only a stored 1 counts as true. Any other int, including the default 0 for a
                // missing key, reads as false.
                return PlayerPrefs.GetInt("setting_lowq", 0) == 1 ? true : false;
            }
            set
            {
                PlayerPrefs.SetInt("setting_lowq", value ? 1 : 0);
            }
        }

        #endregion

        #region UUID (Unique Identifier)

		private static string UUID_ = null;

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <returns>The unique identifier.</returns>
        public static string GetUniqueID()
        {
            string keyHash = "setting_uuid";
            // Once the key exists, the stored string is returned unchanged, so the identifier
            // stays stable across launches.
            if (PlayerPrefs.HasKey(keyHash))
            {
                return PlayerPrefs.GetString(keyHash);
            }

            System.Random rand = new System.Random();
            DateTime startDateTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            double nowTime = (DateTime.UtcNow - startDateTime).TotalSeconds;

            StringBuilder builder = new StringBuilder();
			// Joins six parts with dashes: system language, platform, elapsed seconds in
			// hexadecimal, Time.time scaled to microseconds in hexadecimal, and two random numbers
			// below 1000000000 in hexadecimal. For example, 255 seconds formats as FF.
			builder.AppendFormat( "{0}-{1}-{2}-{3}-{4}-{5}"
                , Application.systemLanguage
                , Application.platform
                , string.Format("{0:X}", Convert.ToInt32(nowTime)) // OutputFormat Hexa Convert
                , string.Format("{0:X}", Convert.ToInt32(Time.time * 1000 * 1000))
                , string.Format("{0:X}", rand.Next(1000000000)) // OutputFormat Hexa Convert
                , string.Format("{0:X}", rand.Next(1000000000))); // OutputFormat Hexa Convert

            string hash = builder.ToString();
            PlayerPrefs.SetString(keyHash, hash);
            // Save writes to disk at once, so the new identifier persists even if the app exits
            // before PlayerPrefs would otherwise be written.
            PlayerPrefs.Save();

            return hash;
        }

		public static string UUID {
			get
			{
                // Generation happens lazily on the first read. Later reads return the cached field
                // without touching PlayerPrefs.
                if (string.IsNullOrEmpty(UUID_))
                {
                    UUID_ = GetUniqueID();
                }

				return UUID_;
			}
		}

		#endregion

        /// <summary> 0 : LOW 1 : MID 2 : HIGH </summary>
        public static int Quality
        {
            get
            {
                // Returns -1 when no quality has been stored, which keeps an unset choice apart
                // from the levels 0 to 2.
                return PlayerPrefs.GetInt("setting_quality", -1);
            }
            set
            {
                PlayerPrefs.SetInt("setting_quality", value);
            }
        }

		public static bool IsFacebookInit;
	}
}
