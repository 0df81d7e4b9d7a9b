using UnityEngine;
using Xunit;

public class LocalizationTests : GameTest {
	[Fact]
	public void LoadsTheSelectedLanguageWithItsTextAndBindings() {
		Localize.load();
		Assert.Equal("English", Localize.currentLanguage);
		Assert.Equal("Completed", Localize.get("Completed"));
		Assert.Equal("", Localize.get("NoSuchKey"));
		Assert.Equal(KeyCode.W, Localize.selectedLanguage.controls["P01Up"]);
		Assert.Equal(KeyCode.A, Localize.selectedLanguage.controls["P01Left"]);
		Assert.Equal(KeyCode.RightControl, Localize.selectedLanguage.controls["P02Shoot"]);
	}
}
