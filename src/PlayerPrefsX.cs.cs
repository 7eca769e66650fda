/*
 * Persists Vector3 values and arrays of bool, int, float and string in PlayerPrefs, each as one
 * delimited string under a single key. Numeric and bool setters join items with '|', while string
 * setters take a separator or default to '\n'. Getters split the stored string and convert each
 * part. Getters return an empty array for a missing key, and the defaultValue/defaultSize
 * overloads build a filled array instead. Setters return false for an empty array or when
 * PlayerPrefs.SetString throws. A Vector3 is kept as a three-item float array.
 */
using UnityEngine;
using System.Text; 
using System; 
public static class PlayerPrefsX
{
    #region Vector3

    /// <summary>
    /// 保存一个Vector3对象
    /// </summary>
    /// <param name="key"></param>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static bool SetVector3(string key, Vector3 vector)
    {
        // Stored as "x|y|z", so (1, 2.5, 0) becomes "1|2.5|0".
        return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z });
    }

    /// <summary>
    /// 获取指定的Vector3对象
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static Vector3 GetVector3(string key)
    {
        // A missing key yields an empty array, which falls into the zero case below.
        float[] tmpVector = GetFloatArray(key);

        // Fewer than three values gives Vector3.zero; values past the third are ignored.
        if(tmpVector.Length < 3)
        {
            return Vector3.zero;
        }
        else
        {
            return new Vector3(tmpVector[0], tmpVector[1], tmpVector[2]);
        }
    }

    #endregion Vector3

    #region bool数组

    /// <summary>
    /// 保存一组bool数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="boolArray">Bool array.</param>
    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        // An empty array writes nothing and returns false, so any value already under the key
        // stays.
        if(boolArray.Length == 0)
        {
            return false;
        }

        StringBuilder stringBuilder = new StringBuilder();

        // The loop stops one short, so '|' goes only between items; {true, false} becomes
        // "True|False".
        for (int i = 0; i < boolArray.Length - 1; i++)
        {
            stringBuilder.Append(boolArray[i]).Append("|");
        }

        stringBuilder.Append(boolArray[boolArray.Length - 1]);

        // Any exception from PlayerPrefs.SetString is turned into a false return.
        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch(Exception e)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 获取一组bool数组
    /// </summary>
    /// <param name="key">Key.</param>
    public static bool[] GetBoolArray(string key)
    {
        if(PlayerPrefs.HasKey(key))
        {
            // "|"[0] is the char '|', which picks the Split(params char[]) overload.
            string[] strVaules = PlayerPrefs.GetString(key).Split("|"[0]);
            bool[] boolVaules = new bool[strVaules.Length];

            for (int i = 0; i < strVaules.Length; i++)
            {
                // Convert.ToBoolean accepts "True"/"False" in any case and throws FormatException
                // on other text, such as a value stored by SetIntArray under the same key.
                boolVaules[i] = Convert.ToBoolean(strVaules[i]);
            }

            return boolVaules;
        }

        return new bool[0];
    }

    /// <summary>
    /// 获取一组bool数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">defaultValue.</param>
    /// <param name="defaultSize">defaultSize.</param>
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        // A stored value wins whatever its length; defaultSize applies only when the key is
        // missing.
        if(PlayerPrefs.HasKey(key))
        {
            return GetBoolArray(key);
        }
        else
        {
            // A defaultSize of 0 gives an empty array; a negative one makes the array creation
            // throw.
            bool[] boolArray = new bool[defaultSize];

            for (int i = 0; i < defaultSize; i++)
            {
                boolArray[i] = defaultValue;
            }

            return boolArray;
        }       
    }

    #endregion bool数组

    #region int数组

    /// <summary>
    /// 保存一组int数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="intArray">Int array.</param>
    public static bool SetIntArray(string key, params int[] intArray)
    {
        if (intArray.Length == 0)
        {
            return false;
        }

        StringBuilder stringBuilder = new StringBuilder();

        // Same layout as the bool version: {3, 7, 9} is stored as "3|7|9".
        for (int i = 0; i < intArray.Length - 1; i++)
        {
            stringBuilder.Append(intArray[i]).Append("|");
        }

        stringBuilder.Append(intArray[intArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch (Exception e)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 获取一组int数组
    /// </summary>
    /// <param name="key">Key.</param>
    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] strVaules = PlayerPrefs.GetString(key).Split("|"[0]);
            int[] intVaules = new int[strVaules.Length];

            for (int i = 0; i < strVaules.Length; i++)
            {
                // Any part that is not an integer text makes Convert.ToInt32 throw.
                intVaules[i] = Convert.ToInt32(strVaules[i]);
            }

            return intVaules;
        }

        return new int[0];
    }

    /// <summary>
    /// 获取一组int数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">defaultValue.</param>
    /// <param name="defaultSize">defaultSize.</param>
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        // Falls back to a defaultSize-long array of defaultValue only when nothing is stored.
        if (PlayerPrefs.HasKey(key))
        {
            return GetIntArray(key);
        }
        else
        {
            int[] intArray = new int[defaultSize];

            for (int i = 0; i < defaultSize; i++)
            {
                intArray[i] = defaultValue;
            }

            return intArray;
        }
    }

    #endregion int数组

    #region float数组

    /// <summary>
    /// 保存一组float数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="floatArray">Float array.</param>
    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
        {
            return false;
        }

        StringBuilder stringBuilder = new StringBuilder();

        for (int i = 0; i < floatArray.Length - 1; i++)
        {
            // StringBuilder.Append(float) formats with the current culture, and Convert.ToSingle
            // below parses with it too, so values read back correctly while the culture is
            // unchanged.
            stringBuilder.Append(floatArray[i]).Append("|");
        }

        stringBuilder.Append(floatArray[floatArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch (Exception e)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 获取指定的float数组
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] strVaules = PlayerPrefs.GetString(key).Split("|"[0]);
            float[] floatVaules = new float[strVaules.Length];

            for (int i = 0; i < strVaules.Length; i++)
            {
                // Unparseable parts make Convert.ToSingle throw rather than being skipped.
                floatVaules[i] = Convert.ToSingle(strVaules[i]);
            }

            return floatVaules;
        }

        return new float[0];
    }

    /// <summary>
    /// 获取指定的float数组
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue">defaultValue.</param>
    /// <param name="defaultSize">defaultSize.</param>
    /// <returns></returns>
    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    { 
        if (PlayerPrefs.HasKey(key))
        {
            return GetFloatArray(key);
        }
        else
        {
            float[] floatArray = new float[defaultSize];

            for (int i = 0; i < defaultSize; i++)
            {
                floatArray[i] = defaultValue;
            }

            return floatArray;
        }
    }

    #endregion float数组

    #region string数组

    /// <summary>
    /// 存储字符串数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="separator">separator.</param>
    /// <param name="stringArray">String array.</param>
    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
        {
            return false;
        }

        try
        {
            // Items must not contain the separator: {"a|b", "c"} saved with '|' reads back as
            // three items.
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch (Exception e)
        {
            return false;
        }

        return true;
    }
    
	/// <summary>
    /// 使用默认值存储字符串数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="stringArray">String array.</param>
    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // Uses '\n', the same separator that GetStringArray(key) splits on.
        if (! SetStringArray(key, '\n', stringArray))
        {
            return false;
        }

        return true;
    }
    
	/// <summary>
    /// 获取指定的字符串数组
    /// </summary>
    /// <param name="key"></param>
    /// <param name="separator">separator.</param>
    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // A stored empty string splits into one empty item, not an empty array.
            return PlayerPrefs.GetString(key).Split(separator);
        }

        return new string[0];
    }
    
	/// <summary>
    /// 使用默认值获取指定的字符串数组
    /// </summary>
    /// <param name="key"></param>
    public static string[] GetStringArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Pairs only with values saved through the '\n' default.
            return PlayerPrefs.GetString(key).Split('\n');
        }

        return new string[0];
    }

    /// <summary>
    /// 使用默认值获取指定的字符串数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="separator">separator.</param>
    /// <param name="defaultValue">defaultValue.</param>
    /// <param name="defaultSize">defaultSize.</param>
    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        // When the key exists, the stored items are returned as they are and the defaults are
        // ignored.
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }
        else
        {
            string[] stringArray = new string[defaultSize];

            for (int i = 0; i < defaultSize; i++)
            {
                stringArray[i] = defaultValue;
            }

            return stringArray;
        }
    }

    /// <summary>
    /// 使用默认值获取指定的字符串数组
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">defaultValue.</param>
    /// <param name="defaultSize">defaultSize.</param>
    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        // Delegates with '\n', matching SetStringArray(key, items).
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }

    #endregion string数组
}
