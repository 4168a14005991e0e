/*
 * Thin wrapper over Unity PlayerPrefs keyed by the PrefsKey enum, with each key turned into its
 * member name. Renaming a PrefsKey member therefore orphans data stored under the old name.
 */
using UnityEngine;

public class PlayerPrefsMgr
{
    //存储
    public void SetPrefs(PrefsKey key,int value = 0)
    {
        PlayerPrefs.SetInt(key.ToString(),value);
    }

    public void SetPrefs(PrefsKey key, float value = 0)
    {
        PlayerPrefs.SetFloat(key.ToString(),value);
    }

    public void SetPrefs(PrefsKey key, string value = "")
    {
        PlayerPrefs.SetString(key.ToString(), value);
    }
    
    //获取
    public int GetPrefsInt(PrefsKey key, int defaultNum = 0)
    {
        // The fallback is returned only when the key was never stored.
        return PlayerPrefs.GetInt(key.ToString(), defaultNum);
    }

    public float GetPrefsFloat(PrefsKey key, float defaultNum = 0)
    {
        return PlayerPrefs.GetFloat(key.ToString(), defaultNum);
    }

    public string GetPrefsString(PrefsKey key, string defaultNum = "")
    {
        return PlayerPrefs.GetString(key.ToString(), defaultNum);
    }
    
    //删除
    public void DeletePrefs(PrefsKey key)
    {
        PlayerPrefs.DeleteKey(key.ToString());
    }

    public void DeleteAll()
    {
        // Clears every PlayerPrefs key, including the string-keyed ones GameDataMgr writes
        // directly.
        PlayerPrefs.DeleteAll();
    }
}
