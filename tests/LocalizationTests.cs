/*
 * Checks the language loader in two ways. First, the default load from Resources. Second, a
 * languages.xml copy in the data folder that overrides it and localizes text, fonts, images,
 * audio, sprites and the logo, followed by switching language at run time. The second case points
 * Application.dataPath at its own folder, writes the needed files there, starts the game and reads
 * what the Localize components applied. Png writes an image file that holds only the size header,
 * and Localized builds an object with a component and a Localize bound to a key and type.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest {
	[Fact]
	public void LoadsTheSelectedLanguageWithItsTextAndBindings() {
		Localize.load();
		Assert.Equal("English", Localize.currentLanguage);
		Assert.Equal("Completed", Localize.get("Completed"));
		// A missing key yields an empty string rather than an error.
		Assert.Equal("", Localize.get("NoSuchKey"));
		// The English bindings map player one's up and left to W and A, and player two's shoot to
		// right Control.
		Assert.Equal(KeyCode.W, Localize.selectedLanguage.controls["P01Up"]);
		Assert.Equal(KeyCode.A, Localize.selectedLanguage.controls["P01Left"]);
		Assert.Equal(KeyCode.RightControl, Localize.selectedLanguage.controls["P02Shoot"]);
	}

	/// <summary>A PNG's signature and header, which is all a texture reads its size from.</summary>
	static void Png(string path, int width, int height) {
		var data = new byte[33];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(data, 0);
		// Width goes into bytes 16 to 19 and height into 20 to 23, most significant byte first.
		// For width 120, byte 19 is 120 and bytes 16 to 18 are zero. The remaining bytes stay
		// zero.
		for (int i = 0; i < 4; i++) {
			data[19 - i] = (byte)(width >> 8 * i);
			data[23 - i] = (byte)(height >> 8 * i);
		}
		File.WriteAllBytes(path, data);
	}

	static T Localized<T>(string key, LocalizeType type) where T : Component {
		// Passing T to the constructor means the component already exists before Localize is added
		// to the object.
		var go = new GameObject(key, typeof(T));
		Localize localize = go.AddComponent<Localize>();
		localize.type = type;
		localize.key = key;
		return go.GetComponent<T>();
	}

	[Fact]
	public void TheDataFolderCopyLocalizesTextFontImageAudioSpriteAndLogoAndSetLanguageSwitches() {
		// Saved so that the finally block restores this shared static even when an assertion
		// fails.
		string data = Application.dataPath;
		try {
			// The data folder is this test's: its localization copy, and the Resources that setLanguage reads.
			Application.dataPath = folder;
			Directory.CreateDirectory(Path.Combine(folder, "Resources/Localization"));
			// Only languages.xml is copied from the real Resources. setLanguage reads this copy,
			// so its English and French entries drive the later switches.
			File.Copy(Path.Combine(data, "Resources/Localization/languages.xml"), Path.Combine(folder, "Resources/Localization/languages.xml"));
			Directory.CreateDirectory(Path.Combine(folder, "localization"));
			// The logo at 120x40 and the poster at 30x20 differ, so each check can tell which
			// image's size was applied.
			Png(Path.Combine(folder, "localization/logo.png"), 120, 40);
			Png(Path.Combine(folder, "Resources/Localization/poster.png"), 30, 20);
			File.WriteAllBytes(Path.Combine(folder, "Resources/Localization/voice.ogg"), new byte[1]);
			// Copy is marked selected, so it wins over the Resources file. Its AZERTY keyboard
			// gives Z and Q for player one's up and left. Play's text shows surrounding whitespace
			// trimmed and the literal backslash-n of this verbatim string turned into a newline.
			File.WriteAllText(Path.Combine(folder, "localization/languages.xml"), @"<Languages>
  <Language name=""Copy"" defaultFont=""MainFont"" keyboardType=""AZERTY"" selected=""True""><Items>
    <Item name=""Play"">
      Go\nnow  </Item>
    <Item name=""Logo"">logo.png</Item>
    <Item name=""Poster"">Localization/poster</Item>
    <Item name=""Voice"">Localization/voice</Item>
    <Item name=""Sign"">signFrench</Item>
  </Items></Language>
</Languages>");
			host.Start();
			Image poster = Localized<Image>("Poster", LocalizeType.Image);
			Image posterKeptSize = Localized<Image>("Poster", LocalizeType.ImageIgnoreSize);
			AudioSource voice = Localized<AudioSource>("Voice", LocalizeType.Audio);
			tk2dSprite sign = Localized<tk2dSprite>("Sign", LocalizeType.ImageTK2D);
			// Two seconds let the manager finish loading and apply the copy to every localized
			// object.
			host.Wait(2);

			Assert.Equal("Copy", Localize.currentLanguage);
			Text play = Find("PlayButton").GetComponent<Text>();
			Assert.Equal("Go\nnow", play.text);
			Assert.Equal("MainFont", play.font.name);
			Assert.Equal(KeyCode.Z, Localize.selectedLanguage.controls["P01Up"]);
			Assert.Equal(KeyCode.Q, Localize.selectedLanguage.controls["P01Left"]);
			Sprite logo = LocalizationManager.Instance.logoImage.sprite;
			Assert.Equal(new Vector2(120, 40), new Vector2(logo.texture.width, logo.texture.height));
			Assert.Equal("poster", poster.sprite.name);
			Assert.Equal(new Vector2(30, 20), poster.rectTransform.sizeDelta);
			Assert.Equal("poster", posterKeptSize.sprite.name);
			// ImageIgnoreSize keeps the 100x100 size a new Image starts with instead of taking the
			// sprite's 30x20.
			Assert.Equal(new Vector2(100, 100), posterKeptSize.rectTransform.sizeDelta);
			Assert.Equal("voice", voice.clip.name);
			Assert.Equal("signFrench", sign.CurrentSprite.name);

			// Switching to English from the copied Resources file changes Play's text and restores
			// the W and A bindings.
			Localize.setLanguage("English");
			host.Wait(Host.FrameTime);
			Assert.Equal("English", Localize.currentLanguage);
			Assert.Equal("Play", play.text);
			// A Text localized after the switch also gets the default font, one frame later.
			Text later = Localized<Text>("Play", LocalizeType.Text);
			host.Wait(Host.FrameTime);
			Assert.Equal("MainFont", later.font?.name);
			Assert.Equal(KeyCode.W, Localize.selectedLanguage.controls["P01Up"]);
			Assert.Equal(KeyCode.A, Localize.selectedLanguage.controls["P01Left"]);
			Localize.setLanguage("French");
			host.Wait(Host.FrameTime);
			Assert.Equal("Jouer", play.text);
			Assert.Equal(KeyCode.Z, Localize.selectedLanguage.controls["P01Up"]);
		} finally {
			Application.dataPath = data;
		}
	}
}
