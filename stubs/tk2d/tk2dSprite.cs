// Stand-in for 2D Toolkit's tk2dSprite, written from the game's calls: SetSprite(name) switches the
// shown sprite, here recorded as the current sprite definition's name (no sprite collection is loaded).
using UnityEngine;

public class tk2dSpriteDefinition {
	public string name;
}

public class tk2dSprite : MonoBehaviour {
	[SerializeField] string mSpriteName;

	public tk2dSpriteDefinition CurrentSprite { get { return mSpriteName == null ? null : new tk2dSpriteDefinition { name = mSpriteName }; } }

	public bool SetSprite(string spriteName) {
		mSpriteName = spriteName;
		return true;
	}
}
