/*
 * Holds the one language that Localize.load picks from the XML, with string-keyed dictionaries for
 * fonts, control keys and text items. Localize.load fills the name, keyboard type, controls and
 * items, and LocalizationManager then adds its fonts and reads logoPath.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The simple class container that holds the list context
/// Of the selected and loaded language
/// </summary>
public class LanguageContainer {

    public LanguageContainer() {
        this.defaultFont = string.Empty;
        this.name = string.Empty;
        this.keyboardType = string.Empty;

        // Created empty so that the loaders can Add entries straight away without null checks.
        this.fonts = new Dictionary<string, Font>();
        this.controls = new Dictionary<string, KeyCode>();
        this.Items = new Dictionary<string, Item>();
    }

    public Dictionary<string, Font> fonts {
        get;
        set;
    }

    public Dictionary<string, KeyCode> controls {
        get;
        set;
    }

    public Dictionary<string, Item> Items {
        get;
        set;
    }

    public string defaultFont {
        get;
        set;
    }

    public string name {
        get;
        set;
    }


    public string keyboardType {
        get;
        set;
    }

    public string logoPath {
        get {
            // Gives an empty string when there is no "Logo" item, and LocalizationManager then
            // skips loading the logo.
            if(Items != null && Items.Count > 0 && Items.ContainsKey("Logo")) {
                Debug.Log("1");
                return Items["Logo"].text;
            }
            return string.Empty;
        }
    }
}
