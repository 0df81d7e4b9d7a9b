using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A class representation of a language, that's been loaded
/// </summary>
public class Language {
    private string _keyboardType = string.Empty;

    /// <summary>
    /// Strings start empty and lists start new, so a language whose XML omits an attribute or child
    /// list still has non-null values after deserialisation.
    /// </summary>
    public Language() {
        this.name = string.Empty;
        this.defaultFont = string.Empty;
        this.selected = string.Empty;

        this.Items = new List<Item>();
        this.Controls = new List<Control>();
        this.Fonts = new List<ExternalFont>();
    }

    /// <summary>
    /// Name of the current language
    /// </summary>
    [XmlAttribute]
    public string name {
        get;
        set;
    }

    /// <summary>
    /// the default font to use, if one of the localized elements doesn't specify a font
    /// </summary>
    [XmlAttribute]
    public string defaultFont {
        get;
        set;
    }

    /// <summary>
    /// the keyboard type. 
    /// </summary>
    [XmlAttribute]
    public string keyboardType {
        get;
        set;
    }

    /// <summary>
    /// Is this the selected language
    /// </summary>
    [XmlAttribute]
    public string selected {
        get;
        set;
    }

    /// <summary>
    /// the list that contains the localization items
    /// </summary>
    public List<Item> Items {
        get;
        set;
    }

    /// <summary>
    /// the list for controls
    /// </summary>
    public List<Control> Controls {
        get;
        set;
    }

    /// <summary>
    /// The fonts to be added to the language. 
    /// The actual fonts are loaded via the LocalizationManager.cs
    /// </summary>
    public List<ExternalFont> Fonts {
        get;
        set;
    }

    /// <summary>
    /// Simple check to determine if this is the language selected
    /// </summary>
    public bool isLanguageSelected {
        // True only when "selected" parses as a boolean true. bool.TryParse ignores case, so
        // "True" counts, while "yes", "1" or an empty value count as not selected.
        get {
            if(!string.IsNullOrEmpty(this.selected)) {
                bool value = false;
                bool isValid = bool.TryParse(this.selected, out value);
                if(value) {
                    return isValid;
                }
            }
            return false;
        }
    }

}

/// <summary>
/// the element that represents the item and text of the localisation.
/// </summary>
public class Item {
    private string _text;

    public Item() {
        this.name = string.Empty;
        this.text = string.Empty;
        this.font = string.Empty;
    }

    /// <summary>
    /// key used by the localize component to find the text in the dictionary
    /// </summary>
    [XmlAttribute]
    public string name {
        get;
        set;
    }

    /// <summary>
    /// the font reference to use. This is reference to the font from the fonts element in the language
    /// if empty, it uses the default language font
    /// </summary>
    [XmlAttribute]
    public string font {
        get;
        set;
    }

    /// <summary>
    /// The element's inner text goes through the setter below, so the cleanup runs during
    /// deserialisation.
    /// </summary>
    [XmlText]
    public string text {
        get {
            return this._text;
        }
        set {
            this._text = value;
            // Raw line breaks from the XML layout are removed first, and then each literal \n
            // becomes a real newline. Reversing the order would strip the newlines just created.
            // For example, "  Line1\\nLine2\n  " becomes "Line1" + newline + "Line2".
            this._text = this._text.Replace("\n", string.Empty)
                        .Replace("\\n", "\n")
                        .Replace("[color=#", "<color=#")
                        .Replace("[/color]", "</color>")
                        .Trim();
        }
    }

}

/// <summary>
/// defines the controls for this language
/// </summary>
public class Control {

    public Control() {
        this.command = string.Empty;
        this.text = string.Empty;
    }

    [XmlAttribute]
    public string command {
        get;
        set;
    }

    [XmlText]
    public string text {
        get;
        set;
    }
}

/// <summary>
/// external fonts referenced by this language file
/// </summary>
public class ExternalFont {

    public ExternalFont() {
        name = string.Empty;
    }

    /// <summary>
    /// the name of the font, this must be unique, due to us using it as key in a dictionary
    /// </summary>
    [XmlAttribute]
    public string name {
        get;
        set;
    }
}
