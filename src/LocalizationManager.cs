using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/*
	Localization
	--------------------------
	- Should be attached to a game object in the startup scene
	- As well as attached to all scripts that use localization
	- Required to be there, no quick fix for it.

*/

public class LocalizationManager : MonoBehaviour {

    /// <summary>
    /// A simple instance variable
    /// </summary>
    private static LocalizationManager _instance = null;
    public static LocalizationManager Instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// the loading progress text
    /// </summary>
    public Text progressText;

    public Animator lavaAnimator;

    /// <summary>
    /// the fonts made available to the loaded language
    /// </summary>
    public Font[] fontList;

    public Image logoImage;

    public GameObject events;

    /// <summary>
    /// Each new manager replaces the static instance, and OnDestroy clears it again.
    /// </summary>
    private void Awake() {
        _instance = this;

        this.assetsPath = Application.dataPath + "/localization/";
        // On later scene loads a language already exists, so the flag stays true and Localize
        // components can apply it while the file reloads.
        if(Localize.selectedLanguage == null) {
            Localize.isLocalizationLoaded = false;
        }
        StartCoroutine(loadLocalizationFile());
    }

    // Use this for initialization
    private void Start() {
        // Outside a transition the animator is shown but frozen, and events stay off until loading
        // finishes.
        if(TransitionManager.Instance == null || !TransitionManager.Instance.isInTransition) {
            this.lavaAnimator.enabled = false;
            this.lavaAnimator.gameObject.SetActive(true);
            events.SetActive(false);
        } else {
            this.lavaAnimator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fix the assignment when this scenes gets destroyed
    /// </summary>
    private void OnDestroy() {
        _instance = null;
    }

    /// <summary>
    /// The file path or url to the xml file.
    /// The file must define all languages, the fonts, controls and items.
    /// </summary>
    string assetsPath = string.Empty;

    IEnumerator loadLocalizationFile() {
        string rawXmlContent = string.Empty;

        // load the file
        string fileUrl = this.assetsPath + "languages.xml";
        this.progressText.text += "Downloading data...";
        WWW www = new WWW(fileUrl);
        yield return www;

        this.progressText.text += "\nDone!";
        if(!string.IsNullOrEmpty(www.error)) {
            this.progressText.text += "\nError " + www.error;
        } else {
            rawXmlContent = www.text;
            this.progressText.text += "\nSuccess";
        }

        // An empty result still reaches Localize.load, which then falls back to the copy in
        // Resources.
        if(!string.IsNullOrEmpty(rawXmlContent)) {

            this.progressText.text += "\nData Updated Succesfully";
        } else {
            this.progressText.text += "\nDownloaded Data is Empty";
        }
        // Start loading the localisation file
        Localize.load(rawXmlContent, string.Empty);

        // start loading the fonts
        for(int i = 0; i < this.fontList.Length; i++) {
            string fname = this.fontList[i].name.Trim();
            if(!Localize.selectedLanguage.fonts.ContainsKey(fname)) {
                Localize.selectedLanguage.fonts.Add(fname, this.fontList[i]);
            }
        }

        string logoPath = Localize.selectedLanguage.logoPath;

        if(!string.IsNullOrEmpty(logoPath)) {
            // For example, "logo.png" becomes Application.dataPath + "/localization/logo.png".
            logoPath = this.assetsPath + logoPath;

            this.progressText.text += "\nLoading Logo From " + logoPath;
            WWW wwwLogo = new WWW(logoPath);

            yield return wwwLogo;

            if(!string.IsNullOrEmpty(wwwLogo.error)) {
                this.progressText.text += "\nError " + wwwLogo.error;
            } else {
                // This 1x1 texture is a placeholder that LoadImageIntoTexture resizes to the
                // downloaded image.
                Texture2D texture = new Texture2D(1, 1);
                wwwLogo.LoadImageIntoTexture(texture);

                Sprite newImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                this.logoImage.sprite = newImage;
                this.progressText.text += "\nLoaded Logo!";
            }
        } else {
            this.progressText.text += "\nLogo Path is empty!";
        }
        // Just in case the file isn't empty
        Localize.isLocalizationLoaded = true;

        // destroy the fonts list, they are now all transferred to the selectedLanguage.fonts object
        fontList = null;

        // intentional wait to let the splash screen feel better?
        yield return new WaitForSeconds(1f);

        // Events are enabled 1.3 seconds after loading: 1 second here plus 0.3 seconds below.
        if(TransitionManager.Instance == null || !TransitionManager.Instance.isInTransition) {
            this.lavaAnimator.enabled = true;
        }

        yield return new WaitForSeconds(0.3f);
        events.SetActive(true);
        this.progressText.gameObject.SetActive(false);

        // now let the game start
        yield return 0;
    }
}
