using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cyrarel settings.
/// </summary>
public class CyraRelSettings : ScriptableObject {
    // Name of the resources file that will be loaded into the game
    private const string cyrarelSettingsName = "CyraRelSettings";

    /// <summary>
    /// Serialized so that every store and social url can be set together in the inspector.
    /// </summary>
    [System.Serializable]
    public class UrlSettings {
        public string m_appleStoreUrl;
        public string m_playStoreUrl;
        public string m_amazonStoreUrl;
        public string m_wp8StoreUrl;
        public string m_facebookUrl;
        public string m_googlePlusUrl;
        public string m_twitterUrl;
    }

    //The name of the game
    [SerializeField]
    private string m_appName;

    //Is this an amazon build
    [SerializeField]
    private bool m_amazonBuild;

    //The azure server url
    [SerializeField]
    private string m_azureUrl;

    //The key required to load files from Azure
    [SerializeField]
    private string m_azureKey;

    //A container to hold the urls of the games various stores and other urls
    [SerializeField]
    private UrlSettings m_urls;

    [SerializeField]
    private List<FontSetting> m_fontSettings;

    [SerializeField]
    private string m_amazonAppId;

    [SerializeField]
    private string m_admobAppId;

    //Describes the scaling of the default screen, 1024x768 will mean the entire game will be readable/displayed as intended on a screen with this height/width ratio
    //Games that are designed on a portrait SD screen 480x800 (for example) will set DefaultScreenWidth to 480, and default screen height to 800 for proper scaling
    //on standard mobile devices
    [SerializeField]
    private int m_defaultScreenWidth = 1024;

    //Describes the scaling of the default screen, 1024x768 will mean the entire game will be readable/displayed as intended on a screen with this height/width ratio
    //Games that are designed on a portrait SD screen 480x800 (for example) will set DefaultScreenWidth to 480, and default screen height to 800 for proper scaling
    //on standard mobile devices
    [SerializeField]
    private int m_defaultScreenHeight = 768;

    // Reference to instance of this script
    private static CyraRelSettings _inst = null;

    // Gets the private instance of this script
    public static CyraRelSettings Instance {
        get {
            if (_inst == null) {
                // The asset is loaded lazily from Resources by name and cached after that. If it
                // is missing, this returns null and the load is tried again on the next access.
                _inst = Resources.Load(cyrarelSettingsName) as CyraRelSettings;
                if (_inst == null) {
                }
            }
            return _inst;
        }
    }

    // Gets the name of the app set in Global setting
    public string AppName {
        // m_appName is passed through Language.Get rather than returned as it is stored.
        get { return Language.Get(m_appName); }
    }

    /// <summary>
    /// The setters write to the shared loaded asset, so every caller of Instance sees the new size.
    /// </summary>
    public int DefaultScreenWidth {
        get { return m_defaultScreenWidth; }
        set { m_defaultScreenWidth = value; }
    }
    public int DefaultScreenHeight {
        get { return m_defaultScreenHeight; }
        set { m_defaultScreenHeight = value; }
    }

    public List<FontSetting> FontSettings {
        get { return m_fontSettings; }
    }

    // Get the url for the app, based on whether you are building for amazon store or google store
    public string getAppUrl() {
        // Only the Amazon and Play store urls are chosen here. The other urls in m_urls are never
        // returned by this method.
        if (m_amazonBuild) {
            return m_urls.m_amazonStoreUrl;
        } else {
            return m_urls.m_playStoreUrl;
        }
    }

    // Gets the amazon app id
    public string getAmazonAppId() {
        return m_amazonAppId;
    }

    // Gets the admob app id
    public string getAdMobAppId() {
        return m_admobAppId;
    }

    // Returns the string identifying the store. 
    public string Store {
        // Store, getAppUrl and IsAmazonBuild all depend on the one m_amazonBuild flag, so they
        // always agree.
        get {
            if (m_amazonBuild) {
                return "amazon";
            } else {
                return "google";
            }
        }
    }
    
    //Return the url that points towards the azure server
    public string AzureUrl {
        get { return m_azureUrl; }
    }

    //Return the key required to load from the Azure server
    public string AzureKey {
        get { return m_azureKey; }
    }

    public bool IsAmazonBuild {
        get { return m_amazonBuild; }
    }

}
