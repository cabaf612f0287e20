/*
 * Builds Unity Color values from integer channels in the 0–255 range by dividing each by 255, and
 * exposes a fixed set of named colors that are rebuilt on every property read.
 */
namespace com.quaretra.superstar.app
{
	using UnityEngine;
	
	public class SSColor
	{
		/// <summary>
		/// Alpha is left to the three-argument Color constructor's default of 1, so Convert(255, 0,
		/// 70) gives (1, 0, 0.2745, 1).
		/// </summary>
		public static Color Convert(int r, int g , int b)
		{
            return new Color((float)r / 255, (float)g / 255, (float)b / 255);
		}
		
		public static Color Convert(int r, int g , int b,int a)
		{
			// Channels are not clamped, so 510 yields 2.0.
			return new Color((float)r/255, (float)g/255, (float)b/255, (float)a/255);
		}

        /// <summary>
        /// Each getter calls Convert again and returns a fresh Color whose channels are the numbers
        /// in its name.
        /// </summary>
        public static Color RGB_255_0_70 { get { return Convert(255, 0, 70); } }
        public static Color RGB_232_6_128 { get { return Convert(232, 6, 128); } }
        public static Color RGB_0_183_238 { get { return Convert(0, 183, 238); } }
        public static Color RGB_0_226_133 { get { return Convert(0, 226, 133); } }
        public static Color RGB_255_241_0 { get { return Convert(255, 241, 0); } }
        public static Color RGB_246_210_141 { get { return Convert(246, 210, 141); } }
        public static Color RGB_255_0_190 { get { return Convert(255, 0, 190); } }
        public static Color RGB_251_199_0 { get { return Convert(251, 199, 0); } }
        public static Color RGB_0_216_255 { get { return Convert(0, 216, 255); } }
        public static Color RGB_117_0_207 { get { return Convert(117, 0, 207); } }
        public static Color RGB_98_2_173 { get { return Convert(98, 2, 173); } }
    }
}
