/*
 * Wraps Unity's PlayerPrefs so every key and value passes through DRUtility.Data.Encrypt before it
 * is stored or looked up, and stored values come back through Decrypt. Numbers are saved as
 * encrypted strings and parsed back by GetInt and GetFloat.
 */
using UnityEngine;

public class DRPlayerPrefs
{
    public static void Save()
    {
        PlayerPrefs.Save();
    }
    
    public static void DeleteKey(string key)
    {
        // Lookups only match when Encrypt turns the same key into the same string every time.
        DRUtility.Data.Encrypt(ref key);

        PlayerPrefs.DeleteKey(key);
    }

    public static bool HasKey(string key)
    {
        DRUtility.Data.Encrypt(ref key);

        return PlayerPrefs.HasKey(key);
    }

    public static float GetFloat(string key)
    {
        string valueString = DRPlayerPrefs.GetString(key);

        float value = 0f;
        // On a failed parse TryParse leaves value at 0, which is returned after the warning.
        bool result = float.TryParse(valueString, out value);

        if (result == false)
        {
            Debug.LogWarning("could not parse float for key=[" + key + "], valueString=[" + valueString + "]");
        }

        return value;
    }
    
    public static int GetInt(string key)
    {
        string valueString = DRPlayerPrefs.GetString(key);

        int value = 0;
        bool result = int.TryParse(valueString, out value);

        if (result == false)
        {
            Debug.LogWarning("could not parse int for key=[" + key + "], valueString=[" + valueString + "]");
        }

        return value;
    }

    public static string GetString(string key)
    {
        DRUtility.Data.Encrypt(ref key);

        // Only the key is encrypted for the lookup; the value read back is decrypted in place.
        string value = PlayerPrefs.GetString(key);

        DRUtility.Data.Decrypt(ref value);

        return value;
    }

    public static void SetFloat(string key, float value)
    {
        // The round-trip format keeps enough digits for GetFloat to parse back the same float.
        string valueString = value.ToString("R");

        DRUtility.Data.Encrypt(ref key);
        DRUtility.Data.Encrypt(ref valueString);

        PlayerPrefs.SetString(key, valueString); 
    }

    public static void SetInt(string key, int value)
    {
        string valueString = value.ToString();

        DRUtility.Data.Encrypt(ref key);
        DRUtility.Data.Encrypt(ref valueString);

        PlayerPrefs.SetString(key, valueString);
    }

    public static void SetString(string key, string value)
    {
        DRUtility.Data.Encrypt(ref key);
        DRUtility.Data.Encrypt(ref value);

        PlayerPrefs.SetString(key, value);
    }
}
