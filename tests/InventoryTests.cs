/*
 * Checks the inventory scripts and the menu's key forwarding on objects built by hand instead of a
 * loaded level. Build makes a three-item database and a hero with two attachment points. Menu adds
 * a UI root whose MenuInput passes player one's keys to a UI camera every frame through
 * UIManager.updateInput. Each case then drives the scripts with key presses, frame waits or direct
 * notifications. It checks what the equipment holds and which clones hang under each attachment
 * point, while Receiver records the messages the camera delivers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The NGUI inventory scripts and UIManager.updateInput, on a few objects of their own (no level holds them).</summary>
public class InventoryTests : GameTest {
	/// <summary>What an NGUI menu does each frame: feeds player one's keys to its UI camera.</summary>
	class MenuInput : MonoBehaviour {
		/// <summary>
		/// Menu sets both fields right after adding the component, before any frame runs Update.
		/// </summary>
		public UICamera cameraGUI;
		public InputManager input;
		void Update() { UIManager.updateInput(cameraGUI, input); }
	}

	/// <summary>
	/// Records each message the UI camera sends to the selected object, in arrival order, as key
	/// names, press or release, and click, so a whole sequence can be compared at once.
	/// </summary>
	class Receiver : MonoBehaviour {
		public List<string> got = new List<string>();
		void OnKey(KeyCode key) { got.Add(key.ToString()); }
		void OnPress(bool pressed) { got.Add(pressed ? "press" : "release"); }
		void OnClick() { got.Add("click"); }
	}

	/// <summary>
	/// Build sets these. The hand takes Weapon items and the arm takes Shield items, so a case
	/// picks the expected point from an item's slot.
	/// </summary>
	GameObject hero;
	InvAttachmentPoint hand, arm;

	/// <summary>A database of a sword, a shield and an axe (IDs 0, 1, 2) and a hero with a hand and an arm to show them.</summary>
	void Build() {
		// The three item templates live under this holder. The checks look for clones named after
		// them, such as Sword(Clone), under an attachment point, never for the templates
		// themselves.
		Transform holder = Scenes.Obj("Prefabs", null, false).transform;
		InvDatabase db = Scenes.Add<InvDatabase>("Items");
		// IDs follow list order: Sword 0, Shield 1, Axe 2. Sword and Axe share the Weapon slot, so
		// equipping one replaces the other. Every level range is 3 to 5, which the InRange checks
		// rely on.
		foreach (var (name, slot) in new[] { ("Sword", InvBaseItem.Slot.Weapon), ("Shield", InvBaseItem.Slot.Shield), ("Axe", InvBaseItem.Slot.Weapon) })
			db.items.Add(new InvBaseItem { name = name, slot = slot, minItemLevel = 3, maxItemLevel = 5, attachment = Scenes.Obj(name, holder) });
		hero = Scenes.Obj("Hero");
		hand = Scenes.Add<InvAttachmentPoint>("Hand", hero.transform);
		hand.slot = InvBaseItem.Slot.Weapon;
		// The hand is offset, turned and scaled so that world and local placement differ. The
		// attached clone should land at world (1,1,0) with the hand's rotation, yet keep a local
		// scale of one.
		hand.transform.localPosition = new Vector3(1, 1, 0);
		hand.transform.localRotation = Quaternion.Euler(0, 90, 0);
		hand.transform.localScale = new Vector3(2, 2, 2);
		arm = Scenes.Add<InvAttachmentPoint>("Arm", hero.transform);
		arm.slot = InvBaseItem.Slot.Shield;
	}

	/// <summary>
	/// Names of the point's direct children, which are the clones it currently shows. Enumerating a
	/// Transform yields its children, hence the Cast.
	/// </summary>
	static string[] Shown(InvAttachmentPoint point) { return point.transform.Cast<Transform>().Select(t => t.name).ToArray(); }
	/// <summary>
	/// Delivers OnClick straight to the slot's object without going through any key input.
	/// </summary>
	static void Click(Component slot) { UICamera.Notify(slot.gameObject, "OnClick", null); }

	/// <summary>
	/// The loaded language carries the key bindings, for example P01Up is W in English, through
	/// which player one's keys are read.
	/// </summary>
	void Menu() {
		Localize.load();
		GameObject go = Scenes.Obj("UI Root");
		MenuInput menu = go.AddComponent<MenuInput>();
		menu.cameraGUI = go.AddComponent<UICamera>();
		menu.input = go.AddComponent<InputManager>();
	}

	[Fact]
	public void AcceptOnTheEquipButtonEquipsARandomItemShownAtItsAttachmentPoint() {
		Build();
		Menu();
		EquipRandomItem button = Scenes.Add<EquipRandomItem>("EquipButton");
		button.equipment = hero.AddComponent<InvEquipment>();
		// Selecting the button lets the forwarded J press, the accept key here, reach
		// EquipRandomItem.
		UICamera.selectedObject = button.gameObject;
		host.Press(KeyCode.J);
		// Single requires exactly one filled slot. The random pick can be any of the three items,
		// so the expected point is chosen from the item's slot.
		InvGameItem item = button.equipment.equippedItems.Single(i => i != null);
		Assert.InRange(item.itemLevel, 3, 5);
		InvAttachmentPoint point = item.baseItem.slot == InvBaseItem.Slot.Weapon ? hand : arm;
		Assert.Equal(new[] { item.baseItem.name + "(Clone)" }, Shown(point));
		Assert.Equal(point.transform.position, point.transform.GetChild(0).position);
		Assert.Empty(Shown(point == hand ? arm : hand));
	}

	[Fact]
	public void EquipItemsEquipsItsListOnStartSkipsUnknownIdsAndRemovesItself() {
		Build();
		EquipItems equip = hero.AddComponent<EquipItems>();
		// ID 7 is outside the three-item database, so it is skipped with a warning while 0 and 1
		// still equip.
		equip.itemIDs = new[] { 0, 7, 1 };
		// One frame lets Start run. No InvEquipment was added here, so the one read next comes
		// from EquipItems.
		host.Wait(Host.FrameTime);
		InvEquipment equipment = hero.GetComponent<InvEquipment>();
		Assert.Equal(new[] { "Sword", "Shield" }, equipment.equippedItems.Where(i => i != null).Select(i => i.baseItem.name));
		Assert.All(equipment.equippedItems.Where(i => i != null), i => Assert.InRange(i.itemLevel, 3, 5));
		Assert.Equal(new[] { "Sword(Clone)" }, Shown(hand));
		Assert.Equal(new[] { "Shield(Clone)" }, Shown(arm));
		Assert.Contains("Warning: Can't resolve the item ID of 7", Debug.log);
		// After its one-time equip, the component has removed itself from the hero.
		Assert.Null(hero.GetComponent<EquipItems>());
	}

	[Fact]
	public void AnAttachmentPointKeepsTheSamePrefabsChildAndSwapsOrDropsItOnChange() {
		Build();
		InvEquipment equipment = hero.AddComponent<InvEquipment>();
		equipment.Equip(new InvGameItem(0));
		Transform sword = hand.transform.GetChild(0);
		// The hand sits at local (1,1,0) under an unmoved hero, so the clone's world position
		// equals that. Its local scale stays one despite the hand's scale of 2.
		Assert.Equal(new Vector3(1, 1, 0), sword.position);
		Assert.Equal(hand.transform.rotation, sword.rotation);
		Assert.Equal(Vector3.one, sword.localScale);
		// Attaching the same prefab again returns the existing child instead of making a new
		// clone.
		Assert.Same(sword.gameObject, hand.Attach(InvDatabase.FindByID(0).attachment));
		equipment.Equip(new InvGameItem(2));
		// Each swap or drop is checked only after a frame, once the replaced clone has been
		// removed.
		host.Wait(Host.FrameTime);
		Assert.Equal(new[] { "Axe(Clone)" }, Shown(hand));
		equipment.Unequip(InvBaseItem.Slot.Weapon);
		host.Wait(Host.FrameTime);
		Assert.Empty(Shown(hand));
	}

	[Fact]
	public void SlotsSwapTheHeldItemWithTheirOwnAndRefuseTheWrongKind() {
		Build();
		InvEquipment equipment = hero.AddComponent<InvEquipment>();
		UIStorageSlot cell = Scenes.Add<UIStorageSlot>("Cell");
		cell.storage = Scenes.Add<UIItemStorage>("Bag");
		cell.slot = 2;
		UIEquipmentSlot weapon = Scenes.Add<UIEquipmentSlot>("WeaponSlot");
		weapon.equipment = equipment;
		weapon.slot = InvBaseItem.Slot.Weapon;
		InvGameItem sword = new InvGameItem(0), shield = new InvGameItem(1);
		// Holding the sword and clicking bag cell 2 stores the sword there and empties the held
		// item. A click on the weapon slot with nothing held leaves the held item empty.
		UIItemSlot.mDraggedItem = sword;
		Click(cell);
		Assert.Same(sword, cell.storage.GetItem(2));
		Assert.Null(UIItemSlot.mDraggedItem);
		Click(weapon);
		Assert.Null(UIItemSlot.mDraggedItem);
		// The cell click picks the sword up again. The weapon-slot click then swaps it with the
		// slot's empty content, so the sword is equipped and shown and nothing is held.
		Click(cell);
		Click(weapon);
		Assert.Null(cell.storage.GetItem(2));
		Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal(new[] { "Sword(Clone)" }, Shown(hand));
		// A shield does not fit the Weapon slot, so the click leaves both the held shield and the
		// equipped sword in place.
		UIItemSlot.mDraggedItem = shield;
		Click(weapon);
		Assert.Same(shield, UIItemSlot.mDraggedItem);
		Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.Weapon));
	}

	[Fact]
	public void UpdateInputRepeatsADirectionEveryFifteenHundredthsOfARealSecondAndForwardsAccept() {
		Menu();
		Receiver button = Scenes.Add<Receiver>("Button");
		UICamera.selectedObject = button.gameObject;
		// A time scale of zero shows that the repeat runs on real time: holding W for half a
		// second still yields three UpArrow keys.
		Time.timeScale = 0;
		host.Hold(KeyCode.W, 0.5f);
		Assert.Equal(new[] { "UpArrow", "UpArrow", "UpArrow" }, button.got);
		button.got.Clear();
		// Waiting past the repeat interval before the next key keeps each press distinct.
		host.Wait(0.2f);
		// D is held while S is pressed, yet only DownArrow arrives. A second direction held at the
		// same moment is not sent.
		Input.Set(KeyCode.D, true);
		host.Press(KeyCode.S);
		Input.Set(KeyCode.D, false);
		host.Wait(0.2f);
		host.Press(KeyCode.A);
		// J, the accept key, reaches the selected object as press, release and then click.
		host.Press(KeyCode.J);
		Assert.Equal(new[] { "DownArrow", "LeftArrow", "press", "release", "click" }, button.got);
	}
}
