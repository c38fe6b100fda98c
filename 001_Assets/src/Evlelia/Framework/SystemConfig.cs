/*
 * Holds project-wide settings as public fields that Unity serializes and shows in the inspector,
 * with the initializers as defaults for a newly added component. On Awake the component passes
 * itself to Object.SetSystemConfig, so the values registered are whatever the instance holds at
 * that point, not necessarily these defaults.
 */
using UnityEngine;
using System;

namespace Evlelia
{
public class SystemConfig : MonoBehaviour
{
    /// <summary>
    /// Serializable so Unity stores and edits this nested group as part of the component; all five
    /// names default to empty.
    /// </summary>
    [System.Serializable]
    public class ButtonSeDefaultFileName
    {
        [UnityEngine.SerializeField]
        public string decided = string.Empty;
        public string pressed = string.Empty;
        public string released = string.Empty;
        public string doubleClicked = string.Empty;
        public string repeated = string.Empty;
    }
    
    /// <summary>
    /// Serializable group of on/off switches, one per area, each true by default.
    /// </summary>
    [System.Serializable]
    public class EnableDebugLogGroup
    {
        public bool   Graphic  = true;
        public bool   Sound    = true;
        public bool   Resource = true;
        public bool   Network  = true;
        public bool   Other    = true;
    }
    
    public   int  fps                      = 30;
    public   int  buttonRepeatFrame        = 15;
    
    public   int    layerDefault2D            = 8;
    public   int    layerDefaultLetterBoxMask = 5;
    public   int    layerDefault3D;
    
    public   string fontDefaultFileName     = "FontPrefabs/unity_font";
    public   string fontSystemFileName      = "FontPrefabs/main_font";
    public   string replaceStringToLineBreak;
    
    public   int    networkTimeOut                        = 120;
    
    public   int    resourceLoaderProgressDisplayedTime      = 10;
    public   int    resourceLoaderProgressDelayHideTime      = 10;
    public   int    numOfResourceLoaderParallelReadingFiles  = 3;
    
    /// <summary>
    /// With the defaults the height-to-width ratio is 1136 / 640 = 1.775, which lies between
    /// displayRatioFixedMin and displayRatioFixedMax.
    /// </summary>
    public   Vector2               resolution              = new Vector2(640.0f, 1136.0f);
    public   Display.AdjustMode    displayAdjustMode;
    public   float                 displayRatioFixedMin    = 1.5f;
    public   float                 displayRatioFixedMax    = 1.785f;
    
    /// <summary>
    /// Created in the initializer so both nested groups are non-null even on a freshly added
    /// component.
    /// </summary>
    public   ButtonSeDefaultFileName      buttonSeDefaultFileName = new ButtonSeDefaultFileName();
    
    public   EnableDebugLogGroup          enableDebugLogGroup     = new EnableDebugLogGroup();

    private void Awake()
    {
        Object.SetSystemConfig(this);
    }
}
}
