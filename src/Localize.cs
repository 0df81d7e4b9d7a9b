using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public enum LocalizeType
{
	Text,
	Image,
	ImageIgnoreSize,
	Audio,
	ImageTK2D
}

/// <summary>
/// This is the core loading class. 
/// The language file has to be referenced in the selected language property 
/// for the language to appear in the xml.
/// </summary>
[AddComponentMenu("Localization/Localize")]
public class Localize : MonoBehaviour {

    //Required to determine if the localization file is loaded.
    //if this is true, then the file is loaded (so it must be set to false when loading the file)
    public static bool isLocalizationLoaded;

    /// <summary>
    /// Shared by every Localize component. Each load replaces it with a new container.
    /// </summary>
    public static LanguageContainer selectedLanguage;

    public LocalizeType type;
    public string key;

    [HideInInspector]
    public Text textComponent;
    [HideInInspector]
    public Image imageComponent;
    [HideInInspector]
    public RawImage rawImageComponent;
    [HideInInspector]
    public AudioSource audioComponent;
    [HideInInspector]
    public tk2dSprite spriteComponent;

    private bool isDataLoaded = false;

    private string language = string.Empty;
    /// <summary>
    /// Counts load calls for the log line only.
    /// </summary>
    private static int count = 0;

    /// <summary>
    /// the language currently being used
    /// </summary>
    public static string currentLanguage {
        get {
            if(Localize.selectedLanguage != null) {
                return Localize.selectedLanguage.name;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Grabs the localization file from the resources folder.
    /// Then parse them as XmlData class
    /// Then check the one that's been selected.
    /// </summary>
    public static void load() {
        // With no target name, only a language marked selected="true" is picked.
        Localize.load(string.Empty, string.Empty);
    }

    /// <summary>
    /// Empty content means the file in Resources/Localization/languages is used. The first language
    /// whose name equals targetLanguage, or which is marked selected, wins. If none matches, the
    /// container stays empty, with no name and no items.
    /// </summary>
    public static void load(string content, string targetLanguage) {
        Debug.Log("Loading " + count++);
        if(string.IsNullOrEmpty(content)) {
            // This loads the local copy from's within the assets files within resources folder.
            TextAsset locTextFile = (TextAsset)Resources.Load("Localization/languages", typeof(TextAsset));
            content = locTextFile.text;
        }

        // The root element is <Languages> with no namespace, and each child element is read as one
        // Language.
        XmlRootAttribute xRoot = new XmlRootAttribute();
        xRoot.ElementName = "Languages";
        xRoot.Namespace = string.Empty;
        xRoot.IsNullable = true;

        XmlSerializer serializer = new XmlSerializer(typeof(List<Language>), xRoot);
        List<Language> read = null;
        using(TextReader reader = new StringReader(content)) {
            read = (List<Language>) serializer.Deserialize(reader);
        }

        // The new container is created before the search, so a failed match leaves an empty
        // language rather than the previous one.
        Localize.selectedLanguage = new LanguageContainer();

        for(int i = 0; i < read.Count; i++) {
            // Name matching is case-sensitive.
            if(read[i].name.Equals(targetLanguage) || read[i].isLanguageSelected) {
                Localize.selectedLanguage.name = read[i].name;
                Localize.selectedLanguage.keyboardType = read[i].keyboardType;
                Localize.selectedLanguage.defaultFont = read[i].defaultFont;

                // The controls are listed here because it's easier to not add them all in the xml.
                // as well to make long term control configuration easier
                if(!string.IsNullOrEmpty(Localize.selectedLanguage.keyboardType)) {
                    // The layout check ignores case. Only "azerty" gets Z/Q, any other non-empty
                    // value gets W/A, and an empty value is recorded as "qwerty". On AZERTY, Z and
                    // Q sit where W and A are on QWERTY.
                    if(Localize.selectedLanguage.keyboardType.ToLower().Equals("azerty")) {
                        Localize.selectedLanguage.controls.Add("P01Up", KeyCode.Z);
                        Localize.selectedLanguage.controls.Add("P01Left", KeyCode.Q);
                    } else {
                        Localize.selectedLanguage.controls.Add("P01Up", KeyCode.W);
                        Localize.selectedLanguage.controls.Add("P01Left", KeyCode.A);

                    }
                } else {
                    Localize.selectedLanguage.keyboardType = "qwerty";
                    Localize.selectedLanguage.controls.Add("P01Up", KeyCode.W);
                    Localize.selectedLanguage.controls.Add("P01Left", KeyCode.A);
                }
                // These keys are the same for every layout. Add throws on duplicates, which is
                // fine here because the container is fresh and each key is added once.
                Localize.selectedLanguage.controls.Add("P01Down", KeyCode.S);
                Localize.selectedLanguage.controls.Add("P01Right", KeyCode.D);
                Localize.selectedLanguage.controls.Add("P01Shoot", KeyCode.J);
                Localize.selectedLanguage.controls.Add("P01Power", KeyCode.K);

                Localize.selectedLanguage.controls.Add("P02Up", KeyCode.UpArrow);
                Localize.selectedLanguage.controls.Add("P02Down", KeyCode.DownArrow);
                Localize.selectedLanguage.controls.Add("P02Left", KeyCode.LeftArrow);
                Localize.selectedLanguage.controls.Add("P02Right", KeyCode.RightArrow);
                Localize.selectedLanguage.controls.Add("P02Shoot", KeyCode.RightControl);
                Localize.selectedLanguage.controls.Add("P02Power", KeyCode.RightAlt);

                // store the items to the language container
                // This is so we avoid the serialization of the Xml Element
                if(read[i].Items.Count > 0) {
                    for(int j = 0; j < read[i].Items.Count; j++) {
                        // Keys are trimmed. Add throws if two items share a trimmed name.
                        string key = read[i].Items[j].name.Trim();
                        Localize.selectedLanguage.Items.Add(key, read[i].Items[j]);
                    }
                }
                // Later languages are ignored once one matches.
                break;
            }
        }
    }

    public static void setLanguage(string language) {
        // The fonts that LocalizationManager handed over stay with the new language.
        Dictionary<string, Font> fonts = Localize.selectedLanguage.fonts;
        Localize.load(string.Empty, language);
        Localize.selectedLanguage.fonts = fonts;
    }

    /// <summary>
    /// The simple get class, use this when we want to use a localize text to play with. OUTSIDE of the localize component
    /// </summary>
    public static string get(string key) {
        // Returns an empty string when no language is loaded or the key is missing.
        if(selectedLanguage != null && selectedLanguage.Items.ContainsKey(key)) {
            return Localize.selectedLanguage.Items[key].text;
        }
        return string.Empty;
    }

    /// <summary>
    /// Any of these may be null, and apply checks the one its type needs.
    /// </summary>
    void Awake() {
        this.textComponent = GetComponent<Text>();
        this.imageComponent = GetComponent<Image>();
        this.rawImageComponent = GetComponent<RawImage>();
        this.audioComponent = GetComponent<AudioSource>();
        this.spriteComponent = GetComponent<tk2dSprite>();
    }

    /// <summary>
    /// Polled every frame, but apply only acts when the language or the loaded flag changes.
    /// </summary>
    void Update() {
        this.apply();
    }

    /// <summary>
    /// The apply language function
    /// </summary>
    void apply() {
        // Reapplies when the language name changes to a non-empty value, or when the loaded flag
        // flips in either direction. Both tracked values are then updated, so each change is
        // applied once.
        if((language != currentLanguage && !string.IsNullOrEmpty(currentLanguage)) || isLocalizationLoaded != isDataLoaded) {
            // we set the language track here.
            // So that when we change language we can apply them
            language = currentLanguage;
            isDataLoaded = isLocalizationLoaded;
            switch(this.type) {
                case LocalizeType.Text:
                    // check if we have the text component and then check if the selectedLanguage is not empty and if we have that key element
                    if(this.textComponent != null && selectedLanguage != null && selectedLanguage.Items.ContainsKey(this.key)) {
                        // Get the Item
                        Item item = selectedLanguage.Items[this.key];
                        Font tempFont = null;
                        // Check if it has the custom font key reference and if it does, grab that reference
                        // otherwise grab the default language font
                        if(!string.IsNullOrEmpty(item.font)) {
                            if(selectedLanguage.fonts.ContainsKey(item.font)) {
                                tempFont = selectedLanguage.fonts[item.font];
                            }
                        } else {
                            if(selectedLanguage.fonts.ContainsKey(selectedLanguage.defaultFont)) {
                                tempFont = selectedLanguage.fonts[selectedLanguage.defaultFont];
                            }
                        }
                        // apply the font to the text element if one was found.
                        if(tempFont != null) {
                            this.textComponent.font = tempFont;
                            Debug.Log("Applying Font " + this.textComponent.name);
                        }

                        this.textComponent.text = item.text;
                    }
                    break;
                //NOTE: this is a bit horrendous on memory heap as doing it like this keeps the items allocated :(
                // Leave it be until we find a memory solution.
                case LocalizeType.Image:
                // Image resizes to the sprite's native size, while ImageIgnoreSize keeps the
                // current size.
                case LocalizeType.ImageIgnoreSize:
                    if(this.imageComponent != null && selectedLanguage != null && selectedLanguage.Items.ContainsKey(this.key)) {
                        // The item text holds the path under a Resources folder, without its extension.
                        Sprite newImage = (Sprite) Resources.Load(selectedLanguage.Items[this.key].text, typeof(Sprite));

                        // Only apply the image if we were able to load it.
                        if(newImage != null) {
                            this.imageComponent.sprite = newImage;
                            if(type == LocalizeType.Image) {
                                this.imageComponent.SetNativeSize();
                            }
                        }
                    }
                    // When both an Image and a RawImage are present, both are updated from the
                    // same key.
                    if(this.rawImageComponent != null && selectedLanguage != null && selectedLanguage.Items.ContainsKey(this.key)) {
                        Texture2D newImage = (Texture2D) Resources.Load(selectedLanguage.Items[this.key].text, typeof(Texture2D));

                        // Only apply the image if we were able to load it.
                        if(newImage != null) {
                            this.rawImageComponent.texture = newImage;
                            if(type == LocalizeType.Image) {
                                this.rawImageComponent.SetNativeSize();
                            }
                        }
                    }
                    break;
                case LocalizeType.Audio:
                    if(this.audioComponent != null && selectedLanguage != null && selectedLanguage.Items.ContainsKey(this.key)) {
                        AudioClip newClip = (AudioClip) Resources.Load(selectedLanguage.Items[this.key].text, typeof(AudioClip));

                        // Only apply the clip if we were able to load it.
                        if(newClip != null) {
                            this.audioComponent.clip = newClip;
                        }
                    }
                    break;
                case LocalizeType.ImageTK2D:
                    if(this.spriteComponent != null && selectedLanguage != null && selectedLanguage.Items.ContainsKey(key)) {
                        // The item text is the 2D Toolkit sprite name.
                        this.spriteComponent.SetSprite(selectedLanguage.Items[key].text);
                    }
                    break;
            }
        }
    }
}
