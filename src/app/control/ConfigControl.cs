/*
 * Reads typed values from the game config table by key and falls back to a default the caller
 * supplies. Each GetSafe overload looks the key up in the config storage, picks a field of the
 * returned record by the overload's type, converts it if needed and returns it. A missing record,
 * an empty field or any exception is logged as a Unity warning and ends in the default. The
 * overload is chosen by the type of the first argument: GetSafe(0, key) reads an int, GetSafe(0L,
 * key) a long, GetSafe(0f, key) a float and GetSafe(0.0, key) a double. The class holds no state
 * of its own.
 */
using System;
using UnityEngine;
using GameConfig = com.quaretra.superstar.client.model.type.GameConfig;
using GameConfigData = com.quaretra.superstar.client.model.asset.GameConfigData;
using ConfigStorage = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.GameConfigData>;

namespace com.quaretra.superstar.app.control {
    /// <summary>
    /// 게임서버적용 Config 테이블에 존재하는 정보 처리.
    /// 
    /// 현재 개별 Key 들의 문장에 대해서만 제공하며 해당 Key에 대한 값이 없을 경우
    /// 기본값(함수의 첫번째 인자)을 반환한다.
    /// </summary>
    public static class ConfigControl {
        //====================================================
        // Int32 Methods
        //====================================================
        /// <summary>
        /// Int32 문장 찾기
        /// </summary>
        public static int GetSafe(int defaultValue, GameConfig key) {
            // The whole lookup sits in one try block. An exception from the storage lookup or from
            // a conversion is logged at the catch, and the method then falls through to return
            // defaultValue instead of letting the exception propagate.
            try {
                // The enum key is cast to short because the config storage is keyed by short.
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    // The integer overloads prefer integerValue. floatValue is used only when the
                    // record carries no integer.
                    if(config.integerValue.HasValue) {
                        return config.integerValue.Value;
                    }
                    else
                    if(config.floatValue.HasValue) {
                        // Casting float to int drops the fraction toward zero, so a stored 2.9
                        // yields 2 and a stored -2.9 yields -2.
                        var number = (int)config.floatValue.Value;
                        return number;
                    }
                    else {
                        // This branch runs when the record exists but carries neither number. The
                        // case is logged and execution continues to the default below.
                        Debug.LogWarningFormat(
                            "GameConfigData.integerValue.HasValue = false\n" +
                            "GameConfigData.floatValue.HasValue = false\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            // Every path that did not return a stored value ends here: a missing record, empty
            // fields or a caught exception.
            return defaultValue;
        }

        //====================================================
        // Int64 Methods
        //====================================================
        /// <summary>
        /// Int64 문장 찾기
        /// </summary>
        public static long GetSafe(long defaultValue, GameConfig key) {
            // Same lookup and fallback order as the int overload, widened to long. integerValue
            // converts implicitly, so it needs no cast.
            try {
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    if(config.integerValue.HasValue) {
                        return config.integerValue.Value;
                    }
                    else
                    if(config.floatValue.HasValue) {
                        // The float is truncated toward zero, the same as in the int overload.
                        var number = (long)config.floatValue.Value;
                        return number;
                    }
                    else {
                        Debug.LogWarningFormat(
                            "GameConfigData.integerValue.HasValue = false\n" +
                            "GameConfigData.floatValue.HasValue = false\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }

        //====================================================
        // Int16 Methods
        //====================================================
        /// <summary>
        /// Int16 문장 찾기
        /// </summary>
        public static Int16 GetSafe(Int16 defaultValue, GameConfig key) {
            try {
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    if(config.integerValue.HasValue) {
                        // integerValue is narrowed to Int16. In an unchecked context a value
                        // outside -32768..32767 keeps only its low 16 bits, so 70000 becomes 4464.
                        // If the build enables checked arithmetic, the cast throws instead, and
                        // the catch returns the default.
                        return (Int16)config.integerValue.Value;
                    }
                    else
                    if(config.floatValue.HasValue) {
                        var number = (Int16)config.floatValue.Value;
                        return number;
                    }
                    else {
                        Debug.LogWarningFormat(
                            "GameConfigData.integerValue.HasValue = false\n" +
                            "GameConfigData.floatValue.HasValue = false\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }

        //====================================================
        // Single Methods
        //====================================================
        /// <summary>
        /// Single 문장 찾기
        /// </summary>
        public static float GetSafe(Single defaultValue, GameConfig key) {
            // The floating-point overloads reverse the preference: floatValue first, and
            // integerValue only when no float is stored.
            try {
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    if(config.floatValue.HasValue) {
                        return config.floatValue.Value;
                    }
                    else
                    if(config.integerValue.HasValue) {
                        // An integer converts to float exactly up to 2^24 = 16777216. Larger
                        // values may round to the nearest float that can be represented.
                        var number = (Single)config.integerValue.Value;
                        return number;
                    }
                    else {
                        Debug.LogWarningFormat(
                            "GameConfigData.floatValue.HasValue = false\n" +
                            "GameConfigData.integerValue.HasValue = false\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }

        //====================================================
        // Double Methods
        //====================================================
        /// <summary>
        /// Double 문장 찾기
        /// </summary>
        public static Double GetSafe(Double defaultValue, GameConfig key) {
            try {
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    if(config.floatValue.HasValue) {
                        // The stored float widens to double without loss but keeps float
                        // precision. A stored 0.1 therefore comes back as about 0.10000000149, not
                        // 0.1.
                        return config.floatValue.Value;
                    }
                    else
                    if(config.integerValue.HasValue) {
                        var number = (Double)config.integerValue.Value;
                        return number;
                    }
                    else {
                        Debug.LogWarningFormat(
                            "GameConfigData.floatValue.HasValue = false\n" +
                            "GameConfigData.integerValue.HasValue = false\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }

        //====================================================
        // String Methods
        //====================================================
        /// <summary>
        /// String 문장 찾기
        /// </summary>
        public static String GetSafe(String defaultValue, GameConfig key) {
            try {
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    // An empty string counts as missing. A record whose stringValue is empty
                    // yields defaultValue, not the empty string.
                    if(false == String.IsNullOrEmpty(config.stringValue)) {
                        return config.stringValue;
                    }
                    else {
                        Debug.LogWarningFormat(
                            "GameConfigData.stringValue = null or empty\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }

        //====================================================
        // Boolean Methods
        //====================================================
        /// <summary>
        /// Boolean 문장 찾기
        /// </summary>
        public static bool GetSafe(bool defaultValue, GameConfig key) {
            try {
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    // Only booleanValue is consulted. Numeric and string fields are never
                    // converted to bool.
                    if(config.booleanValue.HasValue) {
                        return config.booleanValue.Value;
                    }
                    else {
                        Debug.LogWarningFormat(
                            "GameConfigData.booleanValue.HasValue = false\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }

        //====================================================
        // Color32 Methods
        //====================================================
        /// <summary>
        /// Color32 문장 찾기
        /// </summary>
        public static Color32 GetSafe(Color32 defaultValue, GameConfig key) {
            try {
                var config = ConfigStorage.Find((short)key);
                if(null != config) {
                    // An integer setting is cast to an unsigned 32-bit value before the ToColor32
                    // extension turns it into a color. This branch takes priority over
                    // stringValue.
                    if(config.integerValue.HasValue) {
                        return ((uint)config.integerValue.Value).ToColor32();
                    }
                    else
                    if(false == String.IsNullOrEmpty(config.stringValue)) {
                        // Otherwise stringValue is parsed as base-16 text; for example "FF8000FF"
                        // gives 4286578943. Text that is not valid hex, or that exceeds 32 bits,
                        // throws. The catch below logs the exception and the default is returned.
                        return Convert.ToUInt32(config.stringValue, 16).ToColor32();
                    }
                    else {
                        Debug.LogWarningFormat(
                            "GameConfigData.integerValue.HasValue = false\n" +
                            "GameConfigData.stringValue = null or empty\n" +
                            "key : {0}, defaultValue : {1}",
                            key, defaultValue
                        );
                    }
                }
                else {
                    Debug.LogWarningFormat(
                        "GameConfigData = null\n" +
                        "key : {0}, defaultValue : {1}",
                        key, defaultValue
                    );
                }
            }
            catch(Exception e) {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
    }
}
