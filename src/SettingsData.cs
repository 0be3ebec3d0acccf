/*
 * Holds the player's audio and display settings and converts them to and from JSON with
 * JsonUtility. JsonUtility writes the public fields and the [SerializeField] private ones. Each
 * quality property folds the value it is given into a small fixed range. Loading returns defaults
 * when the text is empty or its version differs.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Class containing all the settings that will be saved by JSON serialization.
/// System.Serializable attribute is necessary for serialization
/// </summary>
[Serializable]
public class SettingsData
{
    /// <summary>
    /// Static, so it is not written into the JSON. It is stored separately under
    /// SettingsDataVersion.
    /// </summary>
    private static int VERSION = 6;
    public float BGMVolume;
    public float SFXVolume;
    public float AmbientVolume;
    /// <summary>
    /// The visual quality range is 0 to 1. These fields are private without [SerializeField], so
    /// they are not saved.
    /// </summary>
    int maxVisualQuality = 1;
    int minViualQuality = 0;
    public int Resolution;
    [SerializeField]
    private int visualQuality;

    [SerializeField]
    private int filmEffect;

    [SerializeField]
    private int postProcessQuality;

    [SerializeField]
    private int backgroundQuality;
    public bool Tutorials = true;

    public SettingsData()
    {
        BGMVolume = 1;
        SFXVolume = 1;
        AmbientVolume = 1;
        VisualQuality = minViualQuality;
        FilmEffect = 0;
        PostProcessQuality = 0;
        BackgroundQuality = 1;
        Tutorials = true;
    }

    public int VisualQuality
    {
        // Wraps the value and then clamps it. For example, 3 gives 3 % 2 = 1, and -1 gives -1 % 2
        // = -1, which is clamped to 0.
        set { visualQuality = Mathf.Clamp(value % (maxVisualQuality + 1),minViualQuality,maxVisualQuality); }
        get { return visualQuality; }
    }

    public int FilmEffect
    {
        // Keeps the last bit of a non-negative value. For example, 2 becomes 0 and 3 becomes 1.
        // The same rule applies to PostProcessQuality and BackgroundQuality.
        set { filmEffect = value % 2; }
        get { return filmEffect; }
    }

    public int PostProcessQuality
    {
        set { postProcessQuality = value % 2; }
        get { return postProcessQuality; }
    }

    public int BackgroundQuality
    {
        set { backgroundQuality = value % 2; }
        get { return backgroundQuality; }
    }

    public static SettingsData DeserializeData(String serializedData, int version)
    {
        // A changed VERSION discards the stored settings in favour of constructor defaults.
        if (String.IsNullOrEmpty(serializedData) || version != VERSION)
        {
            return new SettingsData();
        }

        return JsonUtility.FromJson<SettingsData>(serializedData);
    }

    public string SerializeData()
    {
        // Writes the version key as a side effect. The caller stores the returned JSON itself.
        PlayerPrefs.SetInt("SettingsDataVersion", VERSION);
        return JsonUtility.ToJson(this);
    }
}
